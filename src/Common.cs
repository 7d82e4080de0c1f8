/*
 * Provides static helpers shared across the tool's forms. A single process-wide stack holds form
 * objects pushed and popped by callers. The help helper builds a language-specific help-file path
 * with a bookmark anchor and opens it in Internet Explorer, doing nothing for a language it does
 * not list.
 */
using System.Xml.Serialization;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Qi_PC_Tool
{
	public class Common
	{
		/// <summary>
		/// Non-generic stack shared by every caller; PopForm removes whatever is on top and ignores
		/// its argument.
		/// </summary>
		public static System.Collections.Stack FormStack = new System.Collections.Stack();
		public const char QI_SEPARATOR = ' ';
		public const int QI_VERSION_MAX = 999999;
		public static string MAKE_SELECTION;

		public Common()
		{
		}

		public static void PushForm(Object sender)
		{
			Common.FormStack.Push(sender);
		}

		public static void PopForm(Object sender)
		{
			// Popping an empty Stack throws InvalidOperationException, so an extra pop is silently
			// ignored.
			if (Common.FormStack.Count > 0)
			{
				Common.FormStack.Pop();
			}
		}

		public static void getHelp(String bookMark)
		{
			// The help pages lie beside the program, whatever the working directory.
			String helpPath = System.IO.Path.GetDirectoryName(typeof(Common).Assembly.Location);
			// For example, English with bookmark "start" gives "<program dir>\help.htm#start".
			if (Language.currentLanguage == Language.lang.ENGLISH)
			{
				helpPath = helpPath + "\\help.htm#" + bookMark;
			}
			else if (Language.currentLanguage == Language.lang.CHINESE)
			{
				helpPath = helpPath + "\\help_Chinese.htm#" + bookMark;
			}
			else if (Language.currentLanguage == Language.lang.FRENCH)
			{
				helpPath = helpPath + "\\help_French.htm#" + bookMark;
			}
			else if (Language.currentLanguage == Language.lang.GERMAN)
			{
				helpPath = helpPath + "\\help_German.htm#" + bookMark;
			}
			else if (Language.currentLanguage == Language.lang.ITALIAN)
			{
				helpPath = helpPath + "\\help_Italian.htm#" + bookMark;
			}
			else if (Language.currentLanguage == Language.lang.PORTUGUESE)
			{
				helpPath = helpPath + "\\help_Portuguese.htm#" + bookMark;
			}
			else if (Language.currentLanguage == Language.lang.RUSSIAN)
			{
				helpPath = helpPath + "\\help_Russian.htm#" + bookMark;
			}
			else if (Language.currentLanguage == Language.lang.SPANISH)
			{
				helpPath = helpPath + "\\help_Spanish.htm#" + bookMark;
			}
			else
			{
				// An unlisted language opens no help at all.
				return;
			}
			// The "\\" above is Windows' separator; elsewhere it becomes the system's own.
			helpPath = helpPath.Replace('\\', System.IO.Path.DirectorySeparatorChar);
			// Any launch failure, such as a missing browser, is swallowed, so the caller carries
			// on without notice.
			try
			{
				System.Diagnostics.Process.Start("IExplore.exe", helpPath);
			}
			catch
			{
			}
		}
	}
}
