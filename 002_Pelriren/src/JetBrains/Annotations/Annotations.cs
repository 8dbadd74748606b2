using System;

namespace JetBrains.Annotations
{
	/// <summary>
	/// Marks an element whose text should or should not be localized
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	internal sealed class LocalizationRequiredAttribute : Attribute
	{
		/// <summary>
		/// Required is true by default, through the parameterless constructor.
		/// </summary>
		private bool _required;

		/// <summary>Constructor</summary>
		public LocalizationRequiredAttribute() : this(true)
		{
		}

		/// <summary>Constructor</summary>
		public LocalizationRequiredAttribute(bool required)
		{
			Required = required;
		}

		/// <summary>TRUE if localization is required</summary>
		[UsedImplicitly]
		public bool Required
		{
			get { return _required; }
			private set { _required = value; }
		}

		/// <summary>Equality by the Required flag</summary>
		public override bool Equals(object obj)
		{
			LocalizationRequiredAttribute other = obj as LocalizationRequiredAttribute;
			// Any two instances with the same Required value compare equal, whatever their exact
			// runtime type.
			return other != null && other.Required == Required;
		}

		/// <summary>Hash code</summary>
		public override int GetHashCode()
		{
			// The hash comes from Attribute and does not depend on the Required flag alone.
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Marks a method that takes a format string
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class StringFormatMethodAttribute : Attribute
	{
		private string _formatParameterName;

		/// <summary>Constructor</summary>
		public StringFormatMethodAttribute(string formatParameterName)
		{
			// Holds the name of the method parameter that the analyzer checks as a format string.
			FormatParameterName = formatParameterName;
		}

		/// <summary>Name of the format string parameter</summary>
		[UsedImplicitly]
		public string FormatParameterName
		{
			get { return _formatParameterName; }
			private set { _formatParameterName = value; }
		}
	}

	/// <summary>
	/// Marks a parameter that takes the name of a parameter of the caller
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	internal sealed class InvokerParameterNameAttribute : Attribute
	{
		/// <summary>Constructor</summary>
		public InvokerParameterNameAttribute()
		{
		}
	}

	/// <summary>
	/// Marks a method that raises a property changed notification
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
	{
		private string _parameterName;

		/// <summary>Constructor</summary>
		public NotifyPropertyChangedInvocatorAttribute()
		{
		}

		/// <summary>Constructor</summary>
		public NotifyPropertyChangedInvocatorAttribute(string parameterName)
		{
			// Holds the name of the caller's parameter that carries the property name.
			ParameterName = parameterName;
		}

		/// <summary>Name of the property name parameter</summary>
		[UsedImplicitly]
		public string ParameterName
		{
			get { return _parameterName; }
			private set { _parameterName = value; }
		}
	}

	/// <summary>
	/// Marks an attribute class whose targets must derive from the given type
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	[BaseTypeRequired(typeof(Attribute))]
	internal sealed class BaseTypeRequiredAttribute : Attribute
	{
		private Type[] _baseTypes;

		/// <summary>Constructor</summary>
		public BaseTypeRequiredAttribute(Type baseType)
		{
			// Only one base type can be given, so BaseTypes always holds exactly one element.
			BaseTypes = new Type[] { baseType };
		}

		/// <summary>Required base types</summary>
		public Type[] BaseTypes
		{
			get { return _baseTypes; }
			private set { _baseTypes = value; }
		}
	}

	/// <summary>
	/// Marks a publicly available API that must not be removed
	/// </summary>
	[MeansImplicitUse]
	internal sealed class PublicAPIAttribute : Attribute
	{
		/// <summary>Constructor</summary>
		public PublicAPIAttribute()
		{
		}

		/// <summary>Constructor</summary>
		public PublicAPIAttribute(string comment)
		{
		}
	}

	/// <summary>
	/// Marks a parameter that is used only during the call
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
	internal sealed class InstantHandleAttribute : Attribute
	{
		/// <summary>Constructor</summary>
		public InstantHandleAttribute()
		{
		}
	}

	/// <summary>
	/// Marks a method without side effects
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true)]
	internal sealed class PureAttribute : Attribute
	{
		/// <summary>Constructor</summary>
		public PureAttribute()
		{
		}
	}
}
