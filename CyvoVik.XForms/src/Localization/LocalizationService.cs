/*
 * Looks up strings in an embedded resource set of this assembly, using one culture read when the
 * type is first used. Translate returns the key itself when no entry exists, and TryTranslate also
 * returns the key if the lookup throws.
 */
using System;using System.IO;
using System.Reflection;
using System.Globalization;
using System.Resources;

using CyvoVik.XForms.Data.Interfaces.Localization;
using static CyvoVik.XForms.Data.Services;

namespace CyvoVik.XForms.Localization
{
	public class LocalizationService : ILocalizationService
	{
		private const string RESOURCE_ID = "CyvoVik.XForms.Localization.TextResources";

		private static readonly ResourceManager sResourceManager;

		/// <summary>
		/// Default culture info instance for application.
		/// </summary>
		private static readonly CultureInfo sCultureInfo;

		static LocalizationService()
		{
			sResourceManager = new ResourceManager(RESOURCE_ID, typeof(LocalizationService).GetTypeInfo().Assembly);
			// Read once into a static field, so later culture changes are not picked up by this
			// class.
			sCultureInfo = Localize.GetCurrentCultureInfo();
		}

		public LocalizationService ()
		{
		}

		public string Translate (string key)
		{
			var result = sResourceManager.GetString(key, sCultureInfo);
			if (result == null)
				result = key;

			return result;
		}

		public string TryTranslate (string key)
		{
			try {
				return this.Translate (key);
			} catch {
				return key;
			}
		}
	}
}
