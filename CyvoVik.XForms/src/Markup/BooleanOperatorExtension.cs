/*
 * Combines two bindable boolean operands with And, Or or Xor, for use as a binding source in
 * markup. Setting Operand1, Operand2 or Operator recomputes the outcome and stores it in a private
 * result object. ProvideValue returns a Binding whose source is that object and whose path is its
 * Value property. One result object is created per extension, and every binding it provides shares
 * it.
 */
using System;
using System.Linq.Expressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoVik.XForms.Utils;

namespace CyvoVik.XForms.Markup
{
	public class BooleanOperatorExtension : BindableObject, IMarkupExtension<Binding>
	{
		/// <summary>
		/// The defaults are false and And, and a change to any of the three properties runs
		/// OperandChangedHandler.
		/// </summary>
		public static readonly BindableProperty Operand1Property = BindableProperty.Create(
			propertyName: ObjectExtensions.GetPropertyName<BooleanOperatorExtension, bool>(o => o.Operand1), 
			returnType: typeof(bool), 
			declaringType: typeof(BooleanOperatorExtension), 
			defaultValue: false, 
			defaultBindingMode: BindingMode.OneWay, 
			validateValue: null, 
			propertyChanged: new BindableProperty.BindingPropertyChangedDelegate(OperandChangedHandler), 
			propertyChanging: null, 
			coerceValue: null, 
			defaultValueCreator: null
		);

		public static readonly BindableProperty Operand2Property = BindableProperty.Create(
			propertyName: ObjectExtensions.GetPropertyName<BooleanOperatorExtension, bool>(o => o.Operand2), 
			returnType: typeof(bool), 
			declaringType: typeof(BooleanOperatorExtension), 
			defaultValue: false, 
			defaultBindingMode: BindingMode.OneWay, 
			validateValue: null, 
			propertyChanged: new BindableProperty.BindingPropertyChangedDelegate(OperandChangedHandler), 
			propertyChanging: null, 
			coerceValue: null, 
			defaultValueCreator: null
		);

		public static readonly BindableProperty OperatorProperty = BindableProperty.Create(
			propertyName: ObjectExtensions.GetPropertyName<BooleanOperatorExtension, BooleanOperator>(o => o.Operator), 
			returnType: typeof(BooleanOperator), 
			declaringType: typeof(BooleanOperatorExtension), 
			defaultValue: BooleanOperator.And, 
			defaultBindingMode: BindingMode.OneWay, 
			validateValue: null, 
			propertyChanged: new BindableProperty.BindingPropertyChangedDelegate(OperandChangedHandler), 
			propertyChanging: null, 
			coerceValue: null, 
			defaultValueCreator: null
		);

		/// <summary>
		/// Created in the constructor, before any property can be set, so OperandChangedHandler
		/// always has an object to write to.
		/// </summary>
		private BooleanOperatorExtensionResult mResult;
	
		public BooleanOperatorExtension()
		{
			mResult = new BooleanOperatorExtensionResult();
		}

		public bool Operand1
		{
			get { return (bool)GetValue(Operand1Property); }
			set { SetValue(Operand1Property, value); }
		}

		public bool Operand2
		{
			get { return (bool)GetValue(Operand2Property); }
			set { SetValue(Operand2Property, value); }
		}

		public BooleanOperator Operator
		{
			get { return (BooleanOperator)GetValue(OperatorProperty); }
			set { SetValue(OperatorProperty, value); }
		}

		private static void OperandChangedHandler (BindableObject sender, object oldValue, object newValue)
		{
			var extension = (BooleanOperatorExtension)sender;
			// The cast holds because each of the three properties is declared on this type, and
			// the callback receives the owning object as sender.
			extension.mResult.Value = extension.CalculateResult ();
		}

		private bool CalculateResult ()
		{
			// For example, with Operand1 true and Operand2 false, And gives false, while Or and
			// Xor give true; an undefined enum value falls to default and gives false.
			switch (this.Operator) {
			case BooleanOperator.And:
				return Operand1 && Operand2;
			case BooleanOperator.Or:
				return Operand1 || Operand2;
			case BooleanOperator.Xor:
				return Operand1 ^ Operand2;
			default:
				return false;
			}
		}

		public Binding ProvideValue (IServiceProvider serviceProvider)
		{
			var binding = new Binding ();
			binding.Path = ObjectExtensions.GetPropertyName<BooleanOperatorExtensionResult, bool>(o => o.Value);
			binding.Source = mResult;

			return binding;
		}

		object IMarkupExtension.ProvideValue (IServiceProvider serviceProvider)
		{
			return ProvideValue (serviceProvider);
		}
	}
}
