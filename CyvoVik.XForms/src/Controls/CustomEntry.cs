using System;
using Xamarin.Forms;

namespace CyvoVik.XForms.Controls {
	/// <summary>
	/// Clase que renderiza una caja para escribir texto.
	/// </summary>
	public class CustomEntry : Entry  {
		/// <summary>
		/// Chooses the keyboard return key. The parameterless constructor uses DEFAULT.
		/// </summary>
		public CustomReturnButtonEnum returnButton;

		/// <summary>
		/// Evento destinado a avisar al padre cuando se presiona el botón de Done/Go ó que haya en el teclado
		/// </summary>
		public EventHandler KeyButtonPressed { get; set;}

		#region Constructor
		/// <summary>
		/// Uses the DEFAULT return key.
		/// </summary>
		public CustomEntry () {
			returnButton = CustomReturnButtonEnum.DEFAULT;
		}
		public CustomEntry (CustomReturnButtonEnum returnButton) {
			this.returnButton = returnButton;
		}

		#endregion

	}
}
