/*
 * Saves and loads settings as string key/value pairs grouped into sections, and leaves the storage
 * itself to derived classes through StoreValue, GetValue, GetEntries and RemoveValue. SaveSettings
 * and LoadSettings reflect over an object's public members and keep only those marked with
 * PersistAttribute. Each value goes to the first BinderEntry in the list that accepts it, and
 * AddEntryProvider puts new entries in front so they take precedence over the built-in ones. A
 * value equal to its declared default removes its key instead of being stored, so a missing key
 * reads back as that default. Text passes through Transformer when Encrypted is set or while a
 * Deferred member is handled.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;

namespace Configuration
{
	/// <summary>重要な変数のセーブなどを行います。</summary>
	internal abstract partial class SettingsBinder
	{
		/// <summary>
		/// Every read, write and removal uses this section; SaveSettings, LoadSettings and
		/// ControlStateBinder swap it and put it back.
		/// </summary>
		protected string currentSection;

		private List <BinderEntry> entries;
		private IStringFormatter transformer;
		/// <summary>
		/// True only while one Deferred member is processed, so that member alone goes through the
		/// transformer.
		/// </summary>
		private bool forceTransform;
		private bool encrypted;

		public string CurrentSection
		{
			get
			{
				return currentSection;
			}
			set
			{
				// A null assignment is ignored and the previous section stays in force.
				if (value != null)
					currentSection = value;
			}
		}

		public IStringFormatter Transformer
		{
			get
			{
				return transformer;
			}
			set
			{
				transformer = value;
			}
		}

		public bool Encrypted
		{
			get
			{
				return encrypted;
			}
			set
			{
				encrypted = value;
			}
		}

		/// <summary><para>指定したクラスインスタンスのメンバに基づき、セーブを行います。</para>
		///	<para>メンバ一つにつき、エディットデータファイル内一行。</para></summary>
		public void SaveSettings (object target, string section)
		{
			string _Former = currentSection;
			currentSection = section;

			foreach (MemberInfo member in target.GetType ().GetMembers ())
			{
				MemberState _Member = new MemberState (member, target);

				if (_Member.Persisted)
				{
					if (_Member.Deferred)
						forceTransform = true;

					// Members marked NoDefault pass a null default, which the built-in entries
					// never treat as equal, so their value is written every time.
					object _MemberData = _Member.NoDefault ? null : _Member.DefaultValue;

					// Enums are saved through the int entry. With no default they are compared
					// against 0, so an enum whose value is 0 has its key removed.
					if (_Member.ValueType.IsEnum)
					{
						// <- 外部から渡されたインスタンスなので、ここでnullチェックを行う。
						if (_MemberData == null)
							_MemberData = 0;

						SaveMember <int> (_Member.Key, (int) _Member.Value, (int) _MemberData);
					}
					else if (_Member.Value == null)
						ResetSetting (_Member.Key);
					else
						SaveMember <object> (_Member.Key, _Member.Value, _MemberData);

					// Cleared after each member so the Deferred flag does not carry over to the
					// next member.
					forceTransform = false;
				}
			}

			currentSection = _Former;
		}

		/// <summary><para>指定したクラスインスタンスのメンバに基づき、ロードを行います。</para>
		///	<para>キーが無いメンバは、既定値があれば既定値、無ければ現在の値のままになります。</para></summary>
		public void LoadSettings (object target, string section)
		{
			string _Former = currentSection;
			currentSection = section;

			foreach (MemberInfo member in target.GetType ().GetMembers ())
			{
				MemberState _Member = new MemberState (member, target);

				if (_Member.Persisted)
				{
					if (_Member.Deferred)
						forceTransform = true;

					// セーブ時に既定値と同じ値はキーごと削除されるため、キーが無ければ既定値を読む。
					object _MemberData = _Member.NoDefault ? null : _Member.DefaultValue;

					// Enums are read as int and turned back into the member's type with
					// Enum.ToObject. Other members fall back to the default, or to their current
					// value when there is none, so a missing key leaves them unchanged.
					if (_Member.ValueType.IsEnum)
					{
						if (_MemberData == null)
							_MemberData = 0;

						_Member.Write (Enum.ToObject (_Member.ValueType, LoadMember (typeof (int), _Member.Key, (int) _MemberData)));
					}
					else
						_Member.Write (LoadMember (_Member.ValueType, _Member.Key, _MemberData ?? _Member.Value));

					forceTransform = false;
				}
			}

			currentSection = _Former;
		}

		/// <summary>指定したクラスインスタンスのメンバを既定値で上書きします。</summary>
		public static object ApplyDefaults (object target)
		{
			foreach (MemberInfo member in target.GetType ().GetMembers ())
			{
				MemberState _Member = new MemberState (member, target);

				// Only members with a non-null default are overwritten; a member given just a name
				// keeps its value.
				if (_Member.Persisted && _Member.DefaultValue != null)
					_Member.Write (_Member.DefaultValue);
			}

			return target;
		}

		protected SettingsBinder ()
		{
			// Order matters, because SaveMember and LoadMember stop at the first entry that
			// matches.
			entries = new List <BinderEntry> ();
			entries.Add (new StringEntry (this));
			entries.Add (new CharEntry (this));
			entries.Add (new IntParser (this));
			entries.Add (new LongParser (this));
			entries.Add (new FloatParser (this));
			entries.Add (new DoubleParser (this));
			entries.Add (new BoolParser (this));
			entries.Add (new DateTimeParser (this));
			currentSection = string.Empty;
		}

		/// <summary>セーブのカスタマイズを行います。</summary>
		public void AddEntryProvider <T> () where T : IEntryProvider, new ()
		{
			T provider = new T ();
			// Provider entries are inserted at the front, so they win over built-in entries for
			// the same type.
			entries.InsertRange (0, provider.CreateEntries (this));
		}

		/// <summary>セーブのカスタマイズに会わせ、派生クラスに実装してください。</summary>
		protected abstract void StoreValue (string key, string value, string section);

		protected abstract string GetValue (string key, string defaultValue, string section);

		protected abstract List <SettingRecord> GetEntries (string section);

		protected abstract void RemoveValue (string key, string section);

		private string ReadSetting (string key, string defaultValue)
		{
			string value = defaultValue;

			// The fallback is encoded before lookup, so that a fallback handed back for a missing
			// key goes through Parse like stored text does.
			if (forceTransform || this.Encrypted)
				if (transformer != null)
					value = transformer.Format (defaultValue);

			string _Result = this.GetValue (key, value, currentSection);

			if (forceTransform || this.Encrypted)
				if (transformer != null)
				{
					string _Decryption = transformer.Parse (_Result);
					// An empty parse result gives the plain fallback instead.
					return _Decryption != string.Empty ? _Decryption : defaultValue;
				}

			return _Result;
		}

		private List <SettingRecord> ReadRecords ()
		{
			return this.GetEntries (currentSection);
		}

		private void WriteSetting (string key, string value)
		{
			// Text is encoded only when a transformer is set; Encrypted or Deferred without one
			// writes plain text.
			this.StoreValue (key, (forceTransform || this.Encrypted) && transformer != null ? transformer.Format (value) : value, currentSection);
		}

		// パラメーターの情報を削除します。
		public void ResetSetting (string key)
		{
			this.RemoveValue (key, currentSection);
		}

		/// <summary>値を受け付けるエントリで、現在のセクションのキーに値をセーブします。</summary>
		public void SaveMember <T> (string key, T value, T defaultValue)
		{
			// The first entry that accepts the value writes it; if no entry accepts it, nothing is
			// saved and no error is raised.
			foreach (BinderEntry _Entry in entries)
				if (_Entry.Accepts (value))
				{
					_Entry.WriteValue (key, value, defaultValue);
					return;
				}
		}

		/// <summary>型を受け付けるエントリで、現在のセクションのキーから値をロードします。キーが無ければ value を返します。</summary>
		public object LoadMember (Type type, string key, object value)
		{
			// The entry is chosen by declared type, not by value; with no matching entry the
			// fallback comes back unchanged.
			foreach (BinderEntry _Entry in entries)
				if (_Entry.AcceptsType (type))
					return _Entry.ReadValue (key, value);

			return value;
		}

		public abstract partial class BinderEntry
		{
			protected readonly SettingsBinder owner;

			public BinderEntry (SettingsBinder owner)
			{
				this.owner = owner;
			}

			public object ReadEntry (string key)
			{
				// Uses the entry's own default as the fallback, for example an empty string for
				// strings or a space for chars.
				return this.ReadValue (key, this.DefaultValue);
			}

			/// <summary>キーの値を読み出します。キーが無ければ value を返します。</summary>
			public abstract object ReadValue (string key, object value);

			/// <summary>キーに値を書き込みます。既定値と同じならキーを削除します。</summary>
			public abstract void WriteValue (string key, object value, object defaultValue);

			public abstract bool Accepts (object value);

			public abstract bool AcceptsType (Type type);

			protected abstract object DefaultValue { get; }
		}

		/// <summary>クラスのメンバから、必要最低限の情報のみ持ちます。</summary>
		private class MemberState
		{
			public readonly bool Persisted;
			public readonly bool Deferred;
			public readonly object DefaultValue;
			private object target;
			public readonly object Value;
			public readonly MemberTypes MemberKind;
			public readonly Type ValueType;
			private MemberInfo member;
			public readonly string Key;
			public readonly bool NoDefault;

			/// <summary>インスタンスを初期化します。</summary>
			public MemberState (MemberInfo info, object owner)
			{
				// Persisted stays false unless the member has a PersistAttribute and is either a
				// field or a property that can be both read and written.
				Persisted = false;
				Key = string.Empty;
				target = owner;

				foreach (PersistAttribute _Attribute in info.GetCustomAttributes (typeof (PersistAttribute), false))
				{
					Key += _Attribute.Name;

					DefaultValue = _Attribute.DefaultValue;
					NoDefault = _Attribute.NoDefault;
				}

				// An empty attribute Name leaves the key empty, and the member is then treated as
				// not persisted.
				if (Key.Length == 0)
					return;

				foreach (DeferredAttribute _Attribute in info.GetCustomAttributes (typeof (DeferredAttribute), false))
					Deferred = _Attribute.Deferred;

				member = info;
				MemberKind = info.MemberType;

				switch (MemberKind)
				{
					case System.Reflection.MemberTypes.Property:
						PropertyInfo _Property = (PropertyInfo) member;

						// Read-only and write-only properties are skipped.
						if (!_Property.CanRead || !_Property.CanWrite)
							return;

						ValueType = _Property.PropertyType;
						// The value is read once here; later changes to the member are not seen
						// through this state.
						Value = _Property.GetValue (target, null);
						break;

					case MemberTypes.Field:
						FieldInfo _Field = (FieldInfo) member;
						ValueType = _Field.FieldType;
						Value = _Field.GetValue (target);
						break;

					default:
						return;
				}

				Persisted = true;
			}

			/// <summary>必要なメンバへ値を代入します。</summary>
			public void Write (object value)
			{
				// Writing to a member that was skipped at construction does nothing.
				if (!Persisted)
					return;

				switch (MemberKind)
				{
					case System.Reflection.MemberTypes.Property:
						PropertyInfo _Property = (PropertyInfo) member;
						_Property.SetValue (target, value, null);
						break;

					case MemberTypes.Field:
						FieldInfo _Field = (FieldInfo) member;
						_Field.SetValue (target, value);
						break;
				}
			}
		}

		/// <summary>プロパティがstring。</summary>
		private class StringEntry : BinderEntry
		{
			public StringEntry (SettingsBinder owner) : base (owner)
			{
			}

			public override object ReadValue (string key, object value)
			{
				return owner.ReadSetting (key, (string) value);
			}

			public override void WriteValue (string key, object value, object defaultValue)
			{
				// A value equal to a non-null default deletes the key instead of storing the
				// default text.
				if (defaultValue != null && value.Equals (defaultValue))
					owner.ResetSetting (key);
				else
					owner.WriteSetting (key, (string) value);
			}

			public override bool Accepts (object value)
			{
				return value is string;
			}

			public override bool AcceptsType (Type type)
			{
				return type == typeof (string);
			}

			protected override object DefaultValue
			{
				get
				{
					return string.Empty;
				}
			}
		}

		/// <summary>プロパティがchar型。</summary>
		private class CharEntry : BinderEntry
		{
			public CharEntry (SettingsBinder owner) : base (owner)
			{
			}

			public override object ReadValue (string key, object value)
			{
				// The value is the first character of the stored text, and the current value's
				// text is the fallback.
				return owner.ReadSetting (key, value.ToString ()) [0];
			}

			public override void WriteValue (string key, object value, object defaultValue)
			{
				if (defaultValue != null && value.Equals (defaultValue))
					owner.ResetSetting (key);
				else
					owner.WriteSetting (key, value.ToString ());
			}

			public override bool Accepts (object value)
			{
				return value is char;
			}

			public override bool AcceptsType (Type type)
			{
				return type == typeof (char);
			}

			protected override object DefaultValue
			{
				get
				{
					return ' ';
				}
			}
		}

		/// <summary>プロパティがint.Parse ()可能な型。</summary>
		public abstract class ValueEntry <T> : BinderEntry
			where T : struct
		{
			public ValueEntry (SettingsBinder owner) : base (owner)
			{
			}

			/// <summary>
			/// Hides the base ReadEntry with a text-to-T parse that each subclass supplies.
			/// </summary>
			protected new abstract T ReadEntry (string text);

			public override object ReadValue (string key, object value)
			{
				// The fallback is turned into text, looked up and parsed back, so a missing key
				// parses the fallback itself.
				return this.ReadEntry (owner.ReadSetting (key, value.ToString ()));
			}

			public override void WriteValue (string key, object value, object defaultValue)
			{
				// Value and default must both be T or the casts throw, so a default of a
				// different numeric type fails here.
				if (defaultValue != null && ((T) value).Equals ((T) defaultValue))
					owner.ResetSetting (key);
				else
					owner.WriteSetting (key, value.ToString ());
			}

			public override bool Accepts (object value)
			{
				// Matching is by exact type, so a long entry does not accept an int value.
				return value.GetType () == typeof (T);
			}

			public override bool AcceptsType (Type type)
			{
				return type == typeof (T);
			}
		}
	}
}
