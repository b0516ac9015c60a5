/*
 * Builds localized message texts for the business rules: each public method names one resource key
 * and passes its arguments to Format, which fills that text's placeholders in order. Overloads
 * after the first form of a message often end their key in their argument count, as ValueInvalid3
 * takes three. A key's text must not refer to more placeholders than the arguments its method
 * passes.
 */
using System;
using System.Globalization;
using System.Resources;

namespace MELDADEX.APP.Common
{
	/// <summary>
	/// The application's message texts, read from ResAppText.resx.
	/// </summary>
	public static class ResAppText
	{
		/// <summary>
		/// The base name and assembly come from the type, so texts are looked up in the resources
		/// embedded under ResAppText's full name.
		/// </summary>
		private static readonly ResourceManager Resources = new ResourceManager(typeof(ResAppText));

		/// <summary>
		/// The text is chosen by the UI culture, while numbers and dates among the arguments are
		/// formatted by the current culture. A key with no text yields a null format, on which
		/// String.Format throws ArgumentNullException.
		/// </summary>
		private static string Format(string key, params object[] args)
		{
			return String.Format(CultureInfo.CurrentCulture, Resources.GetString(key, CultureInfo.CurrentUICulture), args);
		}

		public static string ValueNotBlank(string field) { return Format("ValueNotBlank", field); }
		public static string ValueNotBlank(string table, string field) { return Format("ValueNotBlank2", table, field); }

		/// <summary>
		/// No arguments are passed, so a placeholder in the ValueInvalid0 text would make
		/// formatting throw FormatException.
		/// </summary>
		public static string ValueInvalid() { return Format("ValueInvalid0"); }
		public static string ValueInvalid(string field) { return Format("ValueInvalid", field); }
		public static string ValueInvalid(string table, string field, object value) { return Format("ValueInvalid3", table, field, value); }
		public static string ValueInvalid(string table, string field, object value, string reason) { return Format("ValueInvalid4", table, field, value, reason); }

		public static string ValueMust(string field, object value) { return Format("ValueMust", field, value); }
		/// <summary>
		/// Arguments fill {0} to {4} in the order field, value, table, keyField, key, so the
		/// ValueMust5 text places them by those numbers.
		/// </summary>
		public static string ValueMust(string field, object value, string table, string keyField, object key) { return Format("ValueMust5", field, value, table, keyField, key); }
		public static string ValueMust(string field, object value, string table, string keyField, object key, string reason) { return Format("ValueMust6", field, value, table, keyField, key, reason); }
		public static string ValueMustNot(string field, object value, string table, string keyField, object key) { return Format("ValueMustNot5", field, value, table, keyField, key); }

		public static string ValueMustPositive(string field) { return Format("ValueMustPositive", field); }
		public static string ValueMustNegative(string field) { return Format("ValueMustNegative", field); }
		public static string ValueNotRequired(string field) { return Format("ValueNotRequired", field); }
		public static string ValueMustSameSign(string field, string other) { return Format("ValueMustSameSign", field, other); }
		public static string ValueMustEqual(string field, string other) { return Format("ValueMustEqual", field, other); }

		public static string ValueNotBefore(string field, string other) { return Format("ValueNotBefore", field, other); }
		/// <summary>
		/// ValueNotBefore3 receives field, table and other as {0}, {1} and {2}.
		/// </summary>
		public static string ValueNotBefore(string field, string table, string other) { return Format("ValueNotBefore3", field, table, other); }

		/// <summary>
		/// ValueNotExist has only one form, so its key carries no count even though it takes three
		/// arguments.
		/// </summary>
		public static string ValueNotExist(string table, string field, object value) { return Format("ValueNotExist", table, field, value); }
		public static string ValueRequired(string field) { return Format("ValueRequired", field); }
		public static string ValueRequired(string table, string field) { return Format("ValueRequired2", table, field); }
		public static string ValueReadOnly(string field, string reason) { return Format("ValueReadOnly", field, reason); }
		public static string ParameterInvalid() { return Format("ParameterInvalid"); }
		public static string ErrorVariableIsNull(string name) { return Format("ErrorVariableIsNull", name); }

		/// <summary>A value that another record already holds (the unique test of the data layer).</summary>
		public static string ValueNotUnique(string field, object value) { return Format("ValueNotUnique", field, value); }
		/// <summary>A record that another table still uses (the relation test of the data layer).</summary>
		public static string ValueInUse(string table, string code, string referencingTable) { return Format("ValueInUse", table, code, referencingTable); }
	}
}
