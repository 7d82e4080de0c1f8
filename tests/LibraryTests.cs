/*
 * Checks two library rules: how a DatabaseRow recomputes the fields that depend on a target, and
 * how Language picks its current language from the thread's culture. The language test changes
 * shared state (the thread culture and the static current language) and restores both in finally.
 */
using System.Globalization;
using System.Threading;
using Xunit;

namespace Qi_PC_Tool.Tests
{
    /// <summary>The rules of DatabaseRow's target fields and of Language's choice by culture.</summary>
    public class LibraryTests
    {
        [Fact]
        public void TargetFieldsRecalculateTheirTwoDependents()
        {
            DatabaseRow row = new DatabaseRow();
            // With no target set yet, the percent is kept as given and the positive target stays
            // empty, because there is nothing to derive it from.
            row[DatabaseRow.Target.posPercent] = "5";
            Assert.Equal(new[] { "5", "" }, new[] { row[DatabaseRow.Target.posPercent], row[DatabaseRow.Target.posTarget] });
            // Once the target is 200, a 5 percent tolerance gives 10, so the positive target is
            // 210. A negative target of 150 gives a tolerance of 50, which is 25 percent of 200.
            row[DatabaseRow.Target.target] = "200";
            row[DatabaseRow.Target.posPercent] = "5";
            Assert.Equal(new[] { "10", "210" }, new[] { row[DatabaseRow.Target.posTolerance], row[DatabaseRow.Target.posTarget] });
            row[DatabaseRow.Target.negTarget] = "150";
            Assert.Equal(new[] { "50", "25" }, new[] { row[DatabaseRow.Target.negTolerance], row[DatabaseRow.Target.negPercent] });
            // Setting any one of the three fields recomputes the other two. A tolerance of 4 on
            // 200 gives 204 and 2 percent; 10 percent gives 20 and 180.
            row[DatabaseRow.Target.posTolerance] = "4";
            Assert.Equal(new[] { "204", "2" }, new[] { row[DatabaseRow.Target.posTarget], row[DatabaseRow.Target.posPercent] });
            row[DatabaseRow.Target.negPercent] = "10";
            Assert.Equal(new[] { "20", "180" }, new[] { row[DatabaseRow.Target.negTolerance], row[DatabaseRow.Target.negTarget] });
            // Changing the target itself does not recompute its dependents: the negative target
            // stays 180, not 90.
            row[DatabaseRow.Target.target] = "100";
            Assert.Equal("180", row[DatabaseRow.Target.negTarget]);
            Assert.True(row.ChangesMade());
        }

        [Fact]
        public void SetLanguageFollowsTheCultureAndFallsBackToEnglish()
        {
            // Saved so that later tests on this thread run under the culture they started with.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // ja-JP comes after another language: no match resets to English.
                string[] names = { "fr-CA", "ja-JP" };
                Language.lang[] languages = { Language.lang.FRENCH, Language.lang.ENGLISH };
                for (int i = 0; i < names.Length; i++)
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(names[i]);
                    Language.setLanguage();
                    Assert.Equal(languages[i], Language.currentLanguage);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Language.currentLanguage = Language.lang.ENGLISH;
            }
        }
    }
}
