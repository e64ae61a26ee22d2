/*
 * Declares the contact and location exception types, each with the usual parameterless, message,
 * and message-plus-inner constructors. The four specific location exceptions derive from
 * LocationException, so a single catch of LocationException handles all of them. ContactException
 * derives directly from Exception and is not caught that way.
 */
using System;

namespace CyvoVik.XForms.Data.Exceptions
{
	public class ContactException : Exception
	{
		public ContactException()
		{
		}

		public ContactException(string message)
			: base(message)
		{ }

		public ContactException(string message, Exception inner)
			: base(message, inner)
		{ }
	}

	/// <summary>
	/// This class is declared before its base class, which C# allows because declaration order
	/// within a file does not matter.
	/// </summary>
	public class LocationNotFoundException : LocationException
	{
		public LocationNotFoundException()
		{
		}

		public LocationNotFoundException(string message)
			: base(message)
		{ }

		public LocationNotFoundException(string message, Exception inner)
			: base(message, inner)
		{ }
	}

	public class LocationRequestCancelledByUserException : LocationException
	{
		public LocationRequestCancelledByUserException()
		{
		}

		public LocationRequestCancelledByUserException(string message)
			: base(message)
		{ }

		public LocationRequestCancelledByUserException(string message, Exception inner)
			: base(message, inner)
		{ }
	}

	public class LocationSettingsCantBeShownException : LocationException
	{
		public LocationSettingsCantBeShownException()
		{
		}

		public LocationSettingsCantBeShownException(string message)
			: base(message)
		{ }

		public LocationSettingsCantBeShownException(string message, Exception inner)
			: base(message, inner)
		{ }
	}

	public class LocationRequestTimedOutException : LocationException
	{
		public LocationRequestTimedOutException()
		{
		}

		public LocationRequestTimedOutException(string message)
			: base(message)
		{ }

		public LocationRequestTimedOutException(string message, Exception inner)
			: base(message, inner)
		{ }
	}

	/// <summary>
	/// Common base for the location failures; an inner exception passed to the third constructor is
	/// kept as InnerException.
	/// </summary>
	public class LocationException : Exception
	{
		public LocationException()
		{
		}

		public LocationException(string message)
			: base(message)
		{ }

		public LocationException(string message, Exception inner)
			: base(message, inner)
		{ }
	}
}
