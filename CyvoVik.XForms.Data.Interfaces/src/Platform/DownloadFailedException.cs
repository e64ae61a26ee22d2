/*
 * Exception with no message or data, signalling that a download failed.
 */
using System;

namespace CyvoVik.XForms.Data.Interfaces.Platform
{
	public class DownloadFailedException : Exception
	{
		public DownloadFailedException ()
		{
		}
	}
}
