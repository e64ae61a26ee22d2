/*
 * A toolbar item that flips Checked on each activation, swaps its icon between two file names to
 * match, and reports actual changes through the callback.
 */
using System;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls
{
	public class ImageSwitchToolbarItem : ToolbarItem
	{
		private bool _checked;
		public bool Checked {
			get {
				return _checked;
			}
			set {
				var old = _checked;
				_checked = value;
				UpdateIcon ();

				if (old != value && changeNotification != null) {
					changeNotification (_checked);
				}
			}
		}

		Action<bool> changeNotification;

		string checkedIcon, uncheckedIcon;

		public ImageSwitchToolbarItem (string title, string checkedIcon, string uncheckedIcon, bool isChecked, Action<bool> changeNotification)
		{
			Text = title;

			this.checkedIcon = checkedIcon;
			this.uncheckedIcon = uncheckedIcon;
			this.changeNotification = changeNotification;

			// Because the flag starts false, constructing with isChecked true already calls
			// changeNotification once, while false only sets the icon.
			Checked = isChecked;

			Activated += ImageSwitchToolbarItem_Activated;
		}

		void ImageSwitchToolbarItem_Activated (object sender, EventArgs e)
		{
			Checked = !Checked;
		}

		void UpdateIcon ()
		{
			Icon = (FileImageSource) (_checked ? checkedIcon : uncheckedIcon);
		}
	}
}
