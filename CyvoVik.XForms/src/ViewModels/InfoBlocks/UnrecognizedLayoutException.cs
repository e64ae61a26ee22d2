/*
 * Exception for a layout that can't be recognized; the info block builder catches it and rebuilds
 * the group without a layout.
 */
using System;

namespace CyvoVik.XForms.ViewModels.InfoBlocks
{
	public class UnrecognizedLayoutException : Exception
	{
		public UnrecognizedLayoutException()
		{
		}

		public UnrecognizedLayoutException(string message) : base(message)
		{
		}

		public UnrecognizedLayoutException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
