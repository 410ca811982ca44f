/*
 * Maps record fields onto OData model elements and moves values between ManagedMMD records and
 * public properties. CalculatedProperty pairs a public name and type with getter and setter
 * delegates. ComplexTypeDef names a related type and its field. ElasticFieldDef binds a numbered
 * record field to a public property and reads or writes it in one of two ways. When custom handler
 * delegates are set, it uses them. Otherwise it uses GetFieldString, GetSubfieldArray and
 * PutField, with EdmExtensions converting between the public type and the stored text.
 */
using Microsoft.OData.Edm;
using Belrelor;
using System;
using System.Linq;
using WebServices.Services.OData;

namespace WebServices.Models.OData
{
	/// <summary>
	/// The second constructor sets IsCollection and only the collection delegates; the first leaves
	/// those delegates null. Callers must check IsCollection before choosing which delegates to
	/// call.
	/// </summary>
	class CalculatedProperty
	{
		public CalculatedProperty(string name, EdmPrimitiveTypeKind publicType, GetCalculatedValue getValue, SetCalculatedValue setValue)
		{
			this.PublicName = name;
			this.PublicType = publicType;
			this.GetValue = getValue;
			this.SetValue = setValue;
		}

		public CalculatedProperty(string name, EdmPrimitiveTypeKind publicType, GetCalculatedCollection getValue, SetCalculatedCollection setValue)
		{
			this.PublicName = name;
			this.PublicType = publicType;
			this.GetCollection = getValue;
			this.SetCollection = setValue;
			IsCollection = true;
		}
		public string PublicName { get; }
		public bool IsCollection { get; }
		public EdmPrimitiveTypeKind PublicType { get; }
		public GetCalculatedCollection GetCollection { get; }
		public SetCalculatedCollection SetCollection { get; }
		public GetCalculatedValue GetValue { get; }
		public SetCalculatedValue SetValue { get; }

		public EdmStructuralProperty EdmStructuralProperty { get; internal set; }
	}

	public class ComplexTypeDef
	{
		public ComplexTypeDef(string typeName, string fieldName, bool isCollection)
		{
			this.TypeName = typeName;
			this.FieldName = fieldName;
			this.IsCollection = isCollection;
		}

		public string TypeName { get; set; }
		public string FieldName { get; set; }
		public bool IsCollection { get; set; }

		/// <summary>
		/// EdmType and EntitySet stay null until code in this assembly assigns them.
		/// </summary>
		public EdmEntityType EdmType { get; internal set; }
		public EdmNavigationProperty EdmNavigationProperty { get; set; }

		public EdmEntitySet EntitySet { get; internal set; }
	}

	public class ElasticFieldDef
	{
		public int Index { get; set; }
		public string FieldName { get; set; }
		public string PublicName { get; set; }

		public bool IsKey { get; set; } = false;

		/// <summary>
		/// Defaults to Collection, so a field reads and writes through the subIndex branches unless
		/// this is set otherwise. A null subIndex means subfield 0.
		/// </summary>
		public ElasticCollectionType IsCollection { get; set; } = ElasticCollectionType.Collection;

		public string ComplexField { get; set; }

		internal EdmPrimitiveTypeKind PublicType { get; set; } = EdmPrimitiveTypeKind.String;

		public void SetGetSetValue(GetValueHandler getter, SetValueHandler setter)
		{
			this.CustomGetValue = getter;
			this.CustomSetValue = setter;
		}

		/// <summary>
		/// CustomGetValue and CustomSetValue are used only when IsCollection is not Collection.
		/// When they are set, they replace both the multiline path and the plain path.
		/// </summary>
		public GetValueHandler CustomGetValue { get; private set; }
		public SetValueHandler CustomSetValue { get; private set; }

		public void SetGetSetCollectionValue(GetCollectionValueHandler getter, SetCollectionValueHandler setter)
		{
			this.CustomGetCollectionValue = getter;
			this.CustomSetCollectionValue = setter;
		}

		/// <summary>
		/// Used by GetValue and SetValue in the Collection case, and by GetEnumValues whenever the
		/// field is not MultilineString.
		/// </summary>
		public GetCollectionValueHandler CustomGetCollectionValue { get; private set; }
		public SetCollectionValueHandler CustomSetCollectionValue { get; private set; }

		public void SetGetSetCollection(GetCollectionHandler getter, SetCollectionHandler setter)
		{
			this.CustomGetCollection = getter;
			this.CustomSetCollection = setter;
		}

		public GetCollectionHandler CustomGetCollection { get; private set; }
		public SetCollectionHandler CustomSetCollection { get; private set; }

		internal EdmStructuralProperty EdmStructuralProperty { get; set; }

		public override string ToString()
		{
			return this.FieldName;
		}

		public EdmEnumType EnumType { get; internal set; }

		/// <summary>
		/// Returns one bit value for each entry that is a single letter or digit. A digit d gives 1
		/// &lt;&lt; d, and a letter gives 1 &lt;&lt; (its upper-case position + 10). For example,
		/// "1,b,xx" gives 2 and 2048, and "xx" is dropped.
		/// </summary>
		public int[] GetEnumValues(ManagedMMD recordMMD, int? subIndex)
		{
			int fieldIndex = this.Index; 
			string flagsString;
			if (IsCollection == ElasticCollectionType.MultilineString)
			{
				flagsString = recordMMD.GetAllSubfieldsString(fieldIndex);
			}
			else
			{
				if (CustomGetCollectionValue == null)
				{
					flagsString = recordMMD.GetFieldString(fieldIndex, subIndex ?? 0);
				}
				else
				{
					flagsString = CustomGetCollectionValue(recordMMD, fieldIndex, subIndex ?? 0) as string;
				}
			}
			return flagsString
				.Split(new char[] { ',', }, System.StringSplitOptions.RemoveEmptyEntries)
				.Where(f => (((f.Length == 1)) && Char.IsLetterOrDigit(f[0])))
				.Select(f => { int i; return 1 << (int.TryParse(f, out i) ? i : char.ToUpper(f[0]) - 'A' + 10); })
				.ToArray();

		}

		/// <summary>
		/// Reads the raw value through the same branches as SetValue. Then, when EnumType is set
		/// and the value is a string, it replaces the codes with enum member names.
		/// </summary>
		public object GetValue(ManagedMMD recordMMD, int? subIndex)
		{
			int fieldIndex = this.Index;
			object value;
			if (IsCollection == ElasticCollectionType.Collection)
			{
				if (CustomGetCollectionValue != null)
				{
					value = CustomGetCollectionValue(recordMMD, fieldIndex, subIndex ?? 0);
				}
				else
				{
					value = EdmExtensions.Convert(this.PublicType, recordMMD.GetFieldString(fieldIndex, subIndex ?? 0));
				}
			}
			else
			{
				if (this.CustomGetValue != null)
				{
					value = CustomGetValue(recordMMD, fieldIndex);

				}
				else
				{
					if (IsCollection == ElasticCollectionType.MultilineString)
					{
						value = (recordMMD.GetAllSubfieldsString(fieldIndex));
					}
					else
					{
						value = EdmExtensions.Convert(this.PublicType, recordMMD.GetFieldString(fieldIndex, 0));
					}
				}
			}
			if (this.EnumType != null)
			{
				if (value is string s)
				{
					// convert enum values
					if (EnumType.IsFlags)
					{
						// For flags, each code becomes a bit as in GetEnumValues and is matched to
						// the member with that value. Unmatched codes are dropped, and a string
						// array of names is returned.
						var members = s
							.Split(new char[] { ',', }, System.StringSplitOptions.RemoveEmptyEntries)
							.Where(f => (((f.Length == 1)) && Char.IsLetterOrDigit(f[0])))
							.Select(f => { int i; return 1 << (int.TryParse(f, out i) ? i : char.ToUpper(f[0]) - 'A' + 10); })
							.Select(f =>
							{
								return EnumType.Members.FirstOrDefault(m => m.Value.Value == f);
							})
							.Where(f => f != null);
						return members.Select(f => f.Name).ToArray();
					}
					else
					{
						if (s.Length == 0)
							return s;
						int i;
						// The whole string is parsed first, so "12" means 12. Otherwise the first
						// letter counts, so "C" gives 12. With no matching member, the raw string
						// is returned.
						int index = int.TryParse(s, out i) ? i : char.ToUpper(s[0]) - 'A' + 10;
						var enumMember = EnumType.Members.FirstOrDefault(m => m.Value.Value == index);
						if (enumMember != null)
						{
							return enumMember.Name;
						}
						return s;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Unlike GetValue, this does not map enum names back to codes. The token's value goes
		/// through ConvertBack or the custom handler as given.
		/// </summary>
		public void SetValue(ManagedMMD recordMMD, int? subIndex, Newtonsoft.Json.Linq.JValue token)
		{
			int fieldIndex = this.Index;
			object value = token.Value;
			if (IsCollection == ElasticCollectionType.Collection)
			{
				if (CustomSetCollectionValue != null)
				{
					CustomSetCollectionValue(recordMMD, fieldIndex, subIndex ?? 0, token);
				}
				else
				{
					recordMMD.PutField(fieldIndex, subIndex ?? 0, EdmExtensions.ConvertBack(this.PublicType, value));
				}
			}
			else
			{
				if (this.CustomSetValue != null)
				{
					CustomSetValue(recordMMD, fieldIndex, token);
				}
				else
				{
					if (IsCollection == ElasticCollectionType.MultilineString)
					{
						// The value must be a string here, or null to clear the field. Its newlines
						// become 'ÿ', and the text is stored at subfield 0.
						string multilineString = ((string)value ?? "").Replace('\n', 'ÿ');
						recordMMD.PutField(fieldIndex, 0, multilineString);
					}
					else
					{
						recordMMD.PutField(fieldIndex, 0, EdmExtensions.ConvertBack(this.PublicType, value));
					}
				}
			}
		}

		/// <summary>
		/// A custom handler takes precedence. Otherwise the whole subfield array is returned,
		/// converted element by element unless the public type is String.
		/// </summary>
		public object[] GetCollection(ManagedMMD recordMMD)
		{
			int fieldIndex = this.Index;
			if (CustomGetCollection == null)
			{
				if (PublicType != EdmPrimitiveTypeKind.String)
				{
					return recordMMD.GetSubfieldArray(fieldIndex)
						.Select(item => EdmExtensions.Convert(PublicType, item))
						.ToArray();
				}
				return recordMMD.GetSubfieldArray(fieldIndex);
			}
			else
			{
				return CustomGetCollection(recordMMD, fieldIndex);
			}
		}
	}
}
