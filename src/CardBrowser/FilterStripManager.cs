/*
 * Manages rows of filter toolbars in a ToolStripPanel, with condition buttons grouped under a bold
 * header for each grid column. AddCondition creates the current strip when there is none and files
 * each button under its column's group. RemoveCondition takes a button out, drops a group once it
 * is empty, and drops the strip once it has no groups. A strip's toggle button flips it open or
 * closed and raises its Changed event. The manager handles that by choosing the current strip,
 * calling Clear on the affected conditions and then raising AllClear. Changing NameFilterMode
 * rebuilds the holder so that only strips created under the active mode are shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using AboutDialog;

namespace CardBrowser
{
    internal class FilterStripManager
    {
        /// <summary>
        /// 絞り込み条件（ボタンで表示され、クリックで解除される）
        /// </summary>
        public interface FilterCondition
        {
            void Clear();
            string GetCaption();
        }

        /// <summary>
        /// Raised first on every toggle of any strip, before the manager reassigns the current
        /// strip or clears any condition.
        /// </summary>
        public event EventHandler Changed;

        private void Notify(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        /// <summary>
        /// m_Holder hosts every strip, shown or hidden. m_Panel is the current strip that
        /// AddCondition fills, or null when there is none, which is what HasFilter reports.
        /// </summary>
        private ToolStripPanel m_Holder;
        private FilterToolStrip m_Panel;

        /// <summary>
        /// Raised last in panel_Changed, after Clear has been called on the conditions of the
        /// affected strips.
        /// </summary>
        public event EventHandler AllClear;
        private void OnAllClear(EventArgs e)
        {
            if (AllClear != null)
            {
                AllClear(this, e);
            }
        }
        /// <summary>
        /// Setting the same mode does nothing. A different mode makes UpdateLayout show only the
        /// strips created under that mode.
        /// </summary>
        public CardList.FilterGroup NameFilterMode
        {
            set
            {
                if (m_NameFilterMode == value)
                {
                    return;
                }
                m_NameFilterMode = value;

                this.UpdateLayout();
            }
            get { return m_NameFilterMode; }
        }

        public bool HasFilter
        {
            get { return m_Panel != null; }
        }

        public FilterStripManager(ToolStripPanel panel)
        {
            m_Holder = panel;
            m_NameFilterMode = CardList.FilterGroup.All;
        }

        /// <summary>
        /// Handles a toggle of any strip. Opening a strip makes it current: the old current strip
        /// is closed and its conditions cleared, then the opened strip's own conditions are cleared
        /// too. Closing a strip only detaches it from the manager and clears its conditions.
        /// </summary>
        void panel_Changed(object sender, EventArgs e)
        {
            this.Notify(EventArgs.Empty);
            FilterToolStrip panel = (FilterToolStrip)sender;
            if (panel.IsOpen)
            {
                FilterToolStrip previous = m_Panel;
                // m_Panel is nulled before the old strip's conditions are cleared, so any
                // RemoveCondition call made meanwhile returns at once.
                m_Panel = null;
                if (previous != null)
                {
                    previous.IsOpen = false;
                    foreach (FilterItemButton button in previous.GetConditionButtons())
                    {
                        button.condition.Clear();
                    }
                }
                // While this flag is set, AddCondition returns without adding, so nothing is put
                // on the strip while its conditions are being cleared.
                m_IsClearing = true;
                foreach (FilterItemButton button in panel.GetConditionButtons())
                {
                    button.condition.Clear();
                }
                m_IsClearing = false;
                // The opened strip becomes current only after clearing, when m_IsClearing is
                // already false, so later AddCondition calls add to it.
                m_Panel = panel;
            }
            else
            {
                m_Panel = null;
                foreach (FilterItemButton button in panel.GetConditionButtons())
                {
                    button.condition.Clear();
                }
            }
            this.OnAllClear(EventArgs.Empty);
        }

        /// <summary>
        /// Adds a button for cond to the current strip under the group for column, creating the
        /// strip or the group when missing. Columns are matched by reference, so a second condition
        /// on the same column goes into the existing group.
        /// </summary>
        public void AddCondition(FilterCondition cond, DataGridViewColumn column)
        {
            if (m_IsClearing)
            {
                return;
            }

            if (m_Panel == null)
            {
                // A new strip keeps the mode in effect now, and UpdateLayout compares it with the
                // active mode to decide whether the strip shows.
                m_Panel = new FilterToolStrip(m_NameFilterMode);
                m_Panel.Changed += new EventHandler(panel_Changed);
                m_Holder.Controls.Add(m_Panel);
            }

            ColumnFilterGroup group = null;
            foreach (ColumnFilterGroup filter in m_Panel.groups)
            {
                if (filter.column == column)
                {
                    group = filter;
                    break;
                }
            }
            if (group == null)
            {
                group = new ColumnFilterGroup(column);
                m_Panel.AddGroup(group);
            }
            FilterItemButton button = new FilterItemButton(cond);
            group.AddButton(m_Panel, button);
            // Mono's ToolStripPanel does not grow a strip as its items are added (Windows sizes it
            // to them), so the button would sit in the overflow: the strip takes its size itself.
            m_Panel.PerformLayout();
            m_Panel.Size = m_Panel.PreferredSize;
        }

        /// <summary>
        /// Works on the current strip only. Nothing happens when there is no current strip, no
        /// group for column or no button for cond. An emptied group is removed, and a strip left
        /// without groups is taken out of the holder, leaving no current strip.
        /// </summary>
        public void RemoveCondition(FilterCondition cond, DataGridViewColumn column)
        {
            if (m_Panel == null)
            {
                return;
            }
            ColumnFilterGroup group = null;
            foreach (ColumnFilterGroup filter in m_Panel.groups)
            {
                if (filter.column == column)
                {
                    group = filter;
                    break;
                }
            }
            if (group == null)
            {
                return;
            }
            group.RemoveButton(m_Panel,  cond);
            if (!group.HasConditions)
            {
                m_Panel.RemoveGroup(group);
            }
            if (!m_Panel.HasGroups)
            {
                m_Holder.Controls.Remove(m_Panel);
                m_Panel = null;
            }
        }

        /// <summary>
        /// Rebuilds the holder for m_NameFilterMode, with visible strips of the active mode first
        /// and hidden strips of other modes after them. A current strip of another mode is closed
        /// and marked Expanded, and raising its Changed runs panel_Changed, which clears its
        /// conditions. When its mode comes back, the Expanded mark makes it reopen and become
        /// current again.
        /// </summary>
        private void UpdateLayout()
        {
            List<FilterToolStrip> strips = new List<FilterToolStrip>();
            for (int i = 0; i < m_Holder.Controls.Count; i++)
            {
                FilterToolStrip panel = m_Holder.Controls[i] as FilterToolStrip;
                if (panel != null)
                {
                    strips.Add(panel);
                }
            }
            List<FilterToolStrip> visiblePanels = new List<FilterToolStrip>();
            foreach (FilterToolStrip panel in strips)
            {
                if (panel.NameFilterDisplayMode == m_NameFilterMode)
                {
                    visiblePanels.Add(panel);
                }
            }
            List<FilterToolStrip> invisiblePanels = new List<FilterToolStrip>();
            foreach (FilterToolStrip panel in strips)
            {
                if (panel.NameFilterDisplayMode != m_NameFilterMode)
                {
                    invisiblePanels.Add(panel);
                    if (m_Panel == panel)
                    {
                        panel.Expanded = true;
                        panel.IsOpen = false;
                        panel.OnToggled(EventArgs.Empty);
                        m_Panel = null;
                    }
                }
            }
            // m_Panel is reset so that only a strip reopened in the loop below becomes current.
            m_Holder.Controls.Clear();
            m_Panel = null;

            foreach (FilterToolStrip panel in visiblePanels)
            {
                panel.Left = 0;
                if (panel.Expanded)
                {
                    panel.IsOpen = true;
                    panel.Expanded = false;
                    panel.OnToggled(EventArgs.Empty);
                    m_Panel = panel;
                }
                panel.Visible = true;
                m_Holder.Controls.Add(panel);
            }
            foreach (FilterToolStrip panel in invisiblePanels)
            {
                panel.Visible = false;
                m_Holder.Controls.Add(panel);
            }
        }

        /// <summary>
        /// A toolbar holding a toggle button followed by the items of each column group. IsOpen
        /// enables or disables every group item and swaps the toggle icon. Expanded is a plain flag
        /// that the manager sets on hidden strips to reopen them later.
        /// </summary>
        class FilterToolStrip : ToolStrip
        {
            #region EventHandler
            private EventHandler m_Changed;
            /// <summary>
            /// Handlers are combined or removed in a compare-and-swap loop. If m_Changed was
            /// replaced between the read and the swap, CompareExchange returns the newer value and
            /// the loop retries with it.
            /// </summary>
            public event EventHandler Changed
            {
                add
                {
                    EventHandler eh = m_Changed;
                    EventHandler eh_old;
                    do
                    {
                        eh_old = eh;
                        EventHandler eh_new = (EventHandler)Delegate.Combine(eh_old, value);
                        eh = System.Threading.Interlocked.CompareExchange(ref m_Changed, eh_new, eh_old);
                    } while (eh != eh_old);
                }
                remove
                {
                    EventHandler eh = m_Changed;
                    EventHandler eh_old;
                    do
                    {
                        eh_old = eh;
                        EventHandler eh_new = (EventHandler)Delegate.Remove(eh_old, value);
                        eh = System.Threading.Interlocked.CompareExchange(ref m_Changed, eh_new, eh_old);
                    } while (eh != eh_old);
                }
            }
            /// <summary>
            /// Public so the manager can raise Changed itself after setting IsOpen or Expanded, as
            /// a click on the toggle button does.
            /// </summary>
            public void OnToggled(EventArgs e)
            {
                if (m_Changed != null)
                {
                    m_Changed(this, e);
                }
            }
            #endregion

            /// <summary>
            /// Number of fixed items ahead of the groups; AddGroup inserts each group's items
            /// starting at this index.
            /// </summary>
            public int baseItemCount;
            public List<ColumnFilterGroup> groups;
            private ToolStripButton toggleButton;

            private CardList.FilterGroup m_DisplayMode;
            public CardList.FilterGroup NameFilterDisplayMode
            {
                get { return m_DisplayMode; }
                private set { m_DisplayMode = value; }
            }

            private bool expanded;
            public bool Expanded
            {
                get { return expanded; }
                set { expanded = value; }
            }

            private bool isOpen;
            public bool IsOpen
            {
                get { return isOpen; }
                set
                {
                    if (isOpen == value)
                    {
                        return;
                    }
                    isOpen = value;
                    // Disabling the group items greys out a closed strip's buttons. The toggle
                    // button belongs to no group, so it stays clickable and can reopen the strip.
                    foreach (ColumnFilterGroup group in groups)
                    {
                        foreach (ToolStripItem item in group.items)
                        {
                            item.Enabled = value;
                        }
                    }
                    if (value)
                    {
                        toggleButton.Image = FilterIcons.Instance.GetIcon(FilterIcons.IconKind.Collapse);
                        toggleButton.ToolTipText = "このフィルタ郡を無効にします。";
                    }
                    else
                    {
                        toggleButton.Image = FilterIcons.Instance.GetIcon(FilterIcons.IconKind.Expand);
                        toggleButton.ToolTipText = "このフィルタ郡を有効にします。";
                    }
                }
            }

            public bool HasGroups
            {
                get { return groups.Count != 0; }
            }

            /// <summary>
            /// groups and toggleButton must exist before IsOpen is set, because the setter iterates
            /// groups and updates toggleButton. The field starts false, so setting true here runs
            /// the setter once.
            /// </summary>
            public FilterToolStrip(CardList.FilterGroup mode)
                : base()
            {
                NameFilterDisplayMode = mode;
                groups = new List<ColumnFilterGroup>();
                this.GripStyle = ToolStripGripStyle.Hidden;
                this.toggleButton = new ToolStripButton();
                this.IsOpen = true;
                this.toggleButton.Click += new EventHandler(button_Click);
                this.Items.Add(toggleButton);
                // Equals 1 here (only toggleButton), so groups are placed right after the toggle
                // button.
                baseItemCount = this.Items.Count;
                isOpen = true;
            }
            /// <summary>
            /// Gathers the condition buttons of all groups, skipping each group's separator and
            /// header; with no groups it returns an empty array.
            /// </summary>
            public FilterItemButton[] GetConditionButtons()
            {
                List<FilterItemButton> list = new List<FilterItemButton>();
                foreach (ColumnFilterGroup filter in groups)
                {
                    foreach (ToolStripItem item in filter.items)
                    {
                        if (item is FilterItemButton)
                        {
                            list.Add((FilterItemButton)item);
                        }
                    }
                }
                return list.ToArray();
            }

            /// <summary>
            /// Inserts the group's items in order starting at baseItemCount, so a later group sits
            /// before earlier ones, right after the toggle button. Example: with baseItemCount 1, a
            /// new group's separator and header go to indexes 1 and 2.
            /// </summary>
            public void AddGroup(ColumnFilterGroup filter)
            {
                groups.Add(filter);
                int index = this.baseItemCount;
                foreach (ToolStripItem button in filter.items)
                {
                    Items.Insert(index, button);
                    index++;
                }
            }

            public void RemoveGroup(ColumnFilterGroup filter)
            {
                foreach (ToolStripItem button in filter.items)
                {
                    Items.Remove(button);
                }
                groups.Remove(filter);
            }

            /// <summary>
            /// Flips IsOpen and then raises Changed, which the manager handles in panel_Changed.
            /// </summary>
            private void button_Click(object sender, EventArgs e)
            {
                this.IsOpen = !this.IsOpen;
                this.OnToggled(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Items for one grid column: a separator, a bold header label and then the condition
        /// buttons. items mirrors them so they can be removed from the strip, enabled or disabled
        /// together.
        /// </summary>
        class ColumnFilterGroup
        {
            public List<ToolStripItem> items;
            public readonly DataGridViewColumn column;
            private ToolStripLabel header;
            public bool HasConditions
            {
                // The separator and header always stay in items, so a count of 2 means no
                // condition buttons are left.
                get { return items.Count != 2; }
            }

            public ColumnFilterGroup(DataGridViewColumn column)
            {
                this.column = column;
                items = new List<ToolStripItem>();
                // Only the header text before the first carriage return is shown; for example, a
                // header "Cost\rTotal" gives "[Cost]".
                header = new ToolStripLabel("[" + column.HeaderText.Split('\r')[0] + "]");
                items.Add(new ToolStripSeparator());
                items.Add(header);
                header.Font = new Font(header.Font, FontStyle.Bold);
            }
            public void AddButton(FilterToolStrip panel, FilterItemButton button)
            {
                items.Add(button);
                // In the strip the newest button goes right after the header, ahead of older ones,
                // while items keeps the buttons in the order they were added.
                int index = panel.Items.IndexOf(header) + 1;
                panel.Items.Insert(index, button);
            }
            public void RemoveButton(FilterToolStrip panel, FilterCondition cond)
            {
                // Matches by condition reference; if cond has no button in this group, nothing
                // changes.
                ToolStripItem item = items.Find(
                    delegate(ToolStripItem o)
                    {
                        return o is FilterItemButton && ((FilterItemButton)o).condition == cond;
                    });
                if (item == null)
                {
                    return;
                }
                items.Remove(item);
                panel.Items.Remove(item);
            }
        }

        /// <summary>
        /// Shows a condition's caption and calls its Clear when clicked. The caption is read once,
        /// at construction, so later changes to it are not shown.
        /// </summary>
        class FilterItemButton : ToolStripButton
        {
            public readonly FilterCondition condition;
            public FilterItemButton(FilterCondition cond)
            {
                this.condition = cond;
                this.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                this.Text = condition.GetCaption();
                this.Click += new EventHandler(DescriptionButton_Click);
                this.Image = FilterIcons.Instance.GetIcon(FilterIcons.IconKind.Plain);
                this.ToolTipText = "この条件を解除します";
            }

            void DescriptionButton_Click(object sender, EventArgs e)
            {
                condition.Clear();
            }
        }

        /// <summary>
        /// Set only while panel_Changed clears the conditions of a newly opened strip.
        /// </summary>
        bool m_IsClearing = false;
        private CardList.FilterGroup m_NameFilterMode;
    }
}
