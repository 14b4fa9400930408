/*
 * Keeps a list of handles, each pairing a form, list view, splitter or IBindable with a way to
 * save and load its state through a SettingsBinder. RestoreAll and StoreAll switch the binder to
 * this object's section, walk every handle in registration order, then put the previous section
 * back. A tracked form drives the cycle itself: its Load restores all handles and raises Changed,
 * and its Closing stores them. Handles added after that Load are not restored until RestoreAll
 * runs again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Configuration
{
	/// <summary>設定を保存するためのクラスです。
	/// </summary>
	internal partial class ControlStateBinder
	{
		/// <summary>
		/// Kept in registration order; Add does no duplicate check, so an object tracked twice is
		/// saved and restored twice.
		/// </summary>
		private List <IBindingHandle> handles;
		private EventHandler changed;
		private SettingsBinder binder;
		private string sectionName;

		/// <summary>インスタンスを初期化します。
		/// </summary>
		public ControlStateBinder (SettingsBinder binder, string section)
		{
			this.binder = binder;
			this.sectionName = section;
			handles = new List <IBindingHandle> ();
		}

		/// <summary>パスから復元された場合のイベントです。
		/// </summary>
		public event EventHandler Changed
		{
			add
			{
				EventHandler _EventHandler = changed;
				EventHandler _Former;

				// Lock-free add: retries the compare-exchange until no other thread has replaced
				// the delegate between reading and writing it.
				do
					_Former = _EventHandler;
				while ((object) (_EventHandler = System.Threading.Interlocked.CompareExchange (ref changed, _Former + value, _Former)) != (object) _Former);
			}

			remove
			{
				EventHandler _EventHandler = changed;
				EventHandler _Former;

				do
					_Former = _EventHandler;
				while ((object) (_EventHandler = System.Threading.Interlocked.CompareExchange (ref changed, _Former - value, _Former)) != (object) _Former);
			}
		}

		private void OnChanged (EventArgs e)
		{
			if (changed != null)
				changed (this, e);
		}

		/// <summary>
		/// Matches compares by reference, so Untrack removes only handles wrapping that exact
		/// object.
		/// </summary>
		private interface IBindingHandle
		{
			bool Matches (object value);
			void Apply (SettingsBinder binder);
			void Restore (SettingsBinder binder);
		}

		private partial class FormHandler : IBindingHandle
		{
			public readonly Form form;

			public FormHandler (Form form)
			{
				this.form = form;
			}

			public bool Matches (object value)
			{
				return form == value;
			}

			/// <summary>フォームの位置・大きさ・最大化を保存します。</summary>
			public void Apply (SettingsBinder binder)
			{
				// The key "Form" is fixed, so every tracked form writes to the same key within
				// this section.
				binder.SaveMember <object> ("Form", form, null);
			}

			public void Restore (SettingsBinder binder)
			{
				binder.LoadMember (typeof (Form), "Form", form);
			}
		}

		private partial class ListViewHandler : IBindingHandle
		{
			public readonly ListView listView;

			public ListViewHandler (ListView listView)
			{
				this.listView = listView;
			}

			public bool Matches (object value)
			{
				return listView == value;
			}

			/// <summary>列の幅を、ListView の名前のキーに保存します。</summary>
			public void Apply (SettingsBinder binder)
			{
				// The key is the list view's Name, so an unnamed list view is stored under an
				// empty key.
				binder.SaveMember <object> (listView.Name, listView.Columns, null);
			}

			public void Restore (SettingsBinder binder)
			{
				binder.LoadMember (typeof (ListView.ColumnHeaderCollection), listView.Name, listView.Columns);
			}
		}

		private partial class SplitterHandler : IBindingHandle
		{
			public readonly Splitter splitter;

			public SplitterHandler (Splitter splitter)
			{
				this.splitter = splitter;
			}

			public bool Matches (object value)
			{
				return splitter == value;
			}

			/// <summary>分割位置を、Splitter の名前のキーに保存します。</summary>
			public void Apply (SettingsBinder binder)
			{
				binder.SaveMember <object> (splitter.Name, splitter.SplitPosition, null);
			}

			public void Restore (SettingsBinder binder)
			{
				// The current position is passed as the fallback, so a splitter with nothing
				// stored keeps where it is.
				splitter.SplitPosition = (int) binder.LoadMember (typeof (int), splitter.Name, splitter.SplitPosition);
			}
		}

		/// <remarks>任意のIBindableに設定登録機能を実装するためのクラスです。</remarks>
		private class BindableHandler : IBindingHandle
		{
			public readonly IBindable bindable;

			public BindableHandler (IBindable bindable)
			{
				this.bindable = bindable;
			}

			public bool Matches (object value)
			{
				return bindable == value;
			}

			public void Apply (SettingsBinder binder)
			{
				bindable.Apply (binder);
			}

			public void Restore (SettingsBinder binder)
			{
				bindable.Restore (binder);
			}
		}

		/// <summary>設定の登録・取得ができるコントロールです。</summary>
		public interface IBindable
		{
			/// <summary>このコントロールに設定を登録します。</summary>
			void Restore (SettingsBinder binder);

			/// <summary>このコントロールの設定を取得します。</summary>
			void Apply (SettingsBinder binder);
		}

		public void TrackForm (Form form)
		{
			handles.Add (new FormHandler (form));
			// TrackForm must run before the form loads; otherwise its Load restore never happens
			// for this binder.
			form.Load += OnFormLoad;
			form.Closing += OnFormClosing;
		}

		public void TrackListView (ListView listView)
		{
			handles.Add (new ListViewHandler (listView));
		}

		public void TrackSplitter (Splitter splitter)
		{
			handles.Add (new SplitterHandler (splitter));
		}

		public void TrackBindable (IBindable bindable)
		{
			handles.Add (new BindableHandler (bindable));
		}

		private void TrackIfBindable (object value)
		{
			if (value is IBindable)
				handles.Add (new BindableHandler ((IBindable) value));
		}

		public void Untrack (object value)
		{
			// Walks backwards so RemoveAt does not shift handles still to be checked; every
			// matching handle is removed, not only the first.
			for (int i = handles.Count - 1; 0 <= i; -- i)
				if (handles [i].Matches (value))
					handles.RemoveAt (i);
		}

		/// <summary>登録されたコントロールへ、セクションの設定を復元します。</summary>
		public void RestoreAll ()
		{
			// The binder's section is shared with other users, so it is swapped only for this
			// loop; an exception from a handle leaves the binder on this section.
			string _Former = binder.CurrentSection;
			binder.CurrentSection = sectionName;

			foreach (IBindingHandle _Handle in handles)
				_Handle.Restore (binder);

			binder.CurrentSection = _Former;
		}

		/// <summary>登録されたコントロールの設定を、セクションへ保存します。</summary>
		public void StoreAll ()
		{
			string _Former = binder.CurrentSection;
			binder.CurrentSection = sectionName;

			foreach (IBindingHandle _Handle in handles)
				_Handle.Apply (binder);

			binder.CurrentSection = _Former;
		}

		private void OnFormLoad (object sender, EventArgs e)
		{
			RestoreAll ();
			// Changed fires only after every handle has been restored, so subscribers see the
			// loaded values.
			this.OnChanged (System.EventArgs.Empty);
		}

		private void OnFormClosing (object sender, CancelEventArgs e)
		{
			// Saving happens on every close, including a close that a later handler cancels.
			this.StoreAll ();
		}
	}
}
