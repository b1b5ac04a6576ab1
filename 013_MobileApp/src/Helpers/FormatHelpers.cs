/*
 * Formats a megabyte count with one decimal and switches to gigabytes above 1024; for example,
 * 1536 gives "1.5 GB".
 */
using System;

namespace MobileApp.Helpers
{
	public static class FormatHelpers
	{
		public static string FormatStorageSize(decimal mb)
		{
			var filesize = "";

			if (mb > 1024) // 1GB
			{
				var gbFileSize = Math.Round(mb / 1024, 1);
                filesize = $"{gbFileSize:N1} GB";
			}
			else
			{
				filesize = $"{mb:N1} MB";
			}

			return filesize;
		}
	}
}
