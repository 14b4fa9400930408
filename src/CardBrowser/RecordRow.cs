/*
 * Grid row bound to one card. Bind fills the card-type and cost cells, numbers the status and
 * attack cells, and records which cells are custom painted. In virtual mode Bind also refreshes
 * the stateful cells. ResetFilters resets those cells, and RowVisible shows or hides the row by
 * writing its element state through a non-public property found by reflection. When that property
 * is not found, RowVisible uses Visible instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using Cards;
using Cells;

namespace CardBrowser
{
    class RecordRow : DataGridViewRow, CardGridRow
    {
        private Card m_Card;
        public Card Card
        {
            get { return m_Card; }
        }

        protected ICustomPaintedCell[] paintedCells;
        public ICustomPaintedCell[] PaintedCells
        {
            get { return paintedCells; }
        }

        private PropertyInfo m_StateProperty;

        private int m_Number;
        public int Number
        {
            get { return m_Number; }
            set { m_Number = value; }
        }

        private bool m_Initialized = false;
        public bool Initialized
        {
            get { return m_Initialized; }
            set { m_Initialized = value; }
        }

        /// <summary>
        /// Cells are addressed by fixed position. Cell 3 gets the card type name, cells 6 to 11 get
        /// cost indexes 0 to 5, cells 12 to 17 get attack indexes 0 to 5, and cell 23 gets the
        /// card's cost; skipped positions are left unchanged. The row must already belong to a
        /// DataGridView, because VirtualMode is read from it.
        /// </summary>
        public void Bind(Card card)
        {
            m_Card = card;
            int index = 0;
            index++;
            index++;
            index++;
            Cells[index++].Value = Card.CardTypeName(m_Card.CardType);
            index++;
            index++;

            ((StatusCell)Cells[index++]).CostIndex = 0;
            ((StatusCell)Cells[index++]).CostIndex = 1;
            ((StatusCell)Cells[index++]).CostIndex = 2;
            ((StatusCell)Cells[index++]).CostIndex = 3;
            ((StatusCell)Cells[index++]).CostIndex = 4;
            ((StatusCell)Cells[index++]).CostIndex = 5;

            ((AttackCell)Cells[index++]).Index = 0;
            ((AttackCell)Cells[index++]).Index = 1;
            ((AttackCell)Cells[index++]).Index = 2;
            ((AttackCell)Cells[index++]).Index = 3;
            ((AttackCell)Cells[index++]).Index = 4;
            ((AttackCell)Cells[index++]).Index = 5;

            index++;
            index++;
            index++;
            index++;
            index++;

            Cells[index++].Value = m_Card.Cost;

            index++;
            index++;
            index++;

            // Collects only the cells marked as custom painted; PaintedCells exposes this set.
            List<ICustomPaintedCell> list = new List<ICustomPaintedCell>();
            foreach (object obj in Cells)
            {
                if (obj is ICustomPaintedCell)
                {
                    if (((ICustomPaintedCell)obj).IsCustomPainted)
                    {
                        list.Add((ICustomPaintedCell)obj);
                    }
                }
            }
            // Stateful cells are refreshed only in virtual mode; otherwise they keep their current
            // state.
            if (this.DataGridView.VirtualMode)
            {
                foreach (object obj in Cells)
                {
                    if (obj is ICellState)
                    {
                        ((ICellState)obj).Refresh();
                    }
                }
            }
            paintedCells = list.ToArray();

            // Looked up on each Bind and used by RowVisible when it is not null.
            m_StateProperty = GetProperty(typeof(DataGridViewElement), "StateInternal");
        }

        /// <summary>
        /// Resets every stateful cell and marks the row as initialized.
        /// </summary>
        public void ResetFilters()
        {
            foreach (object obj in Cells)
            {
                if (obj is ICellState)
                {
                    ((ICellState)obj).Reset();
                }
            }
            Initialized = true;
        }

        /// <summary>
        /// Adds or removes only the Visible flag on the current State and writes the whole state
        /// back, so the other state flags are kept.
        /// </summary>
        public bool RowVisible
        {
            set
            {
                DataGridViewElementStates state;
                if (value)
                {
                    state = State | DataGridViewElementStates.Visible;
                }
                else
                {
                    state = State & ~DataGridViewElementStates.Visible;
                }
                if (m_StateProperty != null)
                {
                    m_StateProperty.SetValue(this, state, null);
                }
                else
                {
                    this.Visible = value;
                }
            }
        }

        /// <summary>
        /// Returns the first non-public instance property named propertyName, or null if there is none.
        /// Members of other kinds with the same name are ignored.
        /// </summary>
        private PropertyInfo GetProperty(Type type, string propertyName)
        {
            const BindingFlags INSTANCE_MEMBER = BindingFlags.Instance | BindingFlags.NonPublic;
            foreach (MemberInfo member in type.GetMembers(INSTANCE_MEMBER))
            {
                if (member.Name == propertyName)
                {
                    if (member.MemberType == MemberTypes.Property)
                    {
                        return (PropertyInfo)member;
                    }
                }
            }
            return null;
        }
    }
}
