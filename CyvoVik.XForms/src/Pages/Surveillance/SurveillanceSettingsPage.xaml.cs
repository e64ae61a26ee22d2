/*
 * Settings page whose toolbar save button calls Save, which hands the work to the bound view
 * model's SaveSettings.
 */
using System;
using Xamarin.Forms;
using CyvoVik.XForms.ViewModels.Surveillance;
using CyvoVik.XForms.Localization;

namespace CyvoVik.XForms.Pages.Surveillance
{
	public partial class SurveillanceSettingsPage : SurveillanceSettingsPageXaml
	{
		public SurveillanceSettingsPage()
		{
			this.InitializeComponent();

			// A null icon leaves a text-only toolbar item, labelled with a localized string.
			this.ToolbarItems.Add(new ToolbarItem(TextResources.SurveillanceOptionsSave, null, new Action(() => { Save(); })));
		}

		public void Save()
		{
			this.ViewModel.SaveSettings();
		}
	}
}
