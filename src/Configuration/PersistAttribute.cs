using System;

namespace Configuration
{
	/// <summary>
	/// Name is required; with only a name NoDefault is true, which SettingsBinder reads as having
	/// no default.
	/// </summary>
	[AttributeUsage (AttributeTargets.Property | AttributeTargets.Field)]
	internal class PersistAttribute : Attribute
	{
		public readonly string Name;
		public readonly object DefaultValue;

		/// <summary>インスタンスを初期化します。</summary>
		public PersistAttribute (string name)
		{
			this.Name = name;
			DefaultValue = null;
			NoDefault = true;
		}

		/// <summary>インスタンスを初期化します。</summary>
		public PersistAttribute (string name, object defaultValue)
		{
			this.Name = name;
			DefaultValue = defaultValue;
			// Giving a default sets NoDefault to false, so the default is compared against on
			// save.
			NoDefault = false;
		}

		/// <summary>インスタンスを初期化します。</summary>
		public PersistAttribute (string name, object defaultValue, bool noDefault)
		{
			this.Name = name;
			DefaultValue = defaultValue;
			NoDefault = noDefault;
		}

		public readonly bool NoDefault;
	}

	[AttributeUsage (AttributeTargets.Property | AttributeTargets.Field)]
	internal class DeferredAttribute : Attribute
	{
		/// <summary>
		/// When true, the member is saved through the transformer even if encryption is off.
		/// </summary>
		public readonly bool Deferred;

		/// <summary>インスタンスを初期化します。</summary>
		public DeferredAttribute (bool deferred)
		{
			this.Deferred = deferred;
		}
	}
}
