using System;
using System.Collections.Generic;
using System.Text;
using Zalralix.Data;

namespace Zalralix.FrontEnd
{
    /// <summary>
    /// The ProductSort class provides methods to sort an element of the Product type.
    /// </summary>
    class ProductSort : IComparer<Product>
    {
        #region Sorters
        /// <summary>
        /// The Sorter abstract class acts as an abstract base class for sorting classes.
        /// </summary>
        private abstract class Sorter : IComparer<Product>
        {
            /// <summary>
            /// Compares two products and returns an integer value based upon how they should compare. A negative value indicates that x appears earlier in sorted order than y. A positive value indicates that y appears earlier in sorted order than x. A value of zero indicates that the two instances occur at the same point in sorted order.
            /// </summary>
            /// <param name="x">The first Product used in our comparison.</param>
            /// <param name="y">The second Product used in our comparison.</param>
            /// <returns>An integer value where a negative value implies x appears before y in the list, a positive value implies that y appearsbefore x, 
            /// and a value of zero implies that they occur at the same place in the list.</returns>
            public abstract int Compare(Product x,Product y);
            private bool ascending = true;
            public bool Ascending { get { return ascending; } set { ascending = value; } }
        };

        /// <summary>
        /// The HardwareSort class provides methods to sort the Product class by whether or not it's hardware.
        /// </summary>
        private class HardwareSort : Sorter
        {
            /// <summary>
            /// Compares whether or not the Product objects are considered hardware.
            /// </summary>
            /// <param name="x">The first product.</param>
            /// <param name="y">The second product.</param>
            /// <returns>An integer value where a negative value implies x appears before y in the list, a positive value implies that y appearsbefore x, 
            /// and a value of zero implies that they occur at the same place in the list.</returns>
            public override int Compare(Product x, Product y)
            {
                return x.ProductIsHardware.CompareTo(y.ProductIsHardware);
            }
        };

        /// <summary>
        /// The DescriptionSort class provides methds to sort the Product class by its description.
        /// </summary>
        /// <seealso cref="Zalralix.FrontEnd.ProductSort.Sorter"/>
        private class DescriptionSort : Sorter
        {
            /// <summary>
            /// Compares strings based upon their comparative alphabetic ordering.
            /// </summary>
            /// <param name="x">The first product.</param>
            /// <param name="y">The second product.</param>
            /// <returns>An integer value where a negative value implies x appears before y in the list, a positive value implies that y appearsbefore x, 
            /// and a value of zero implies that they occur at the same place in the list.</returns>
            /// <seealso cref="System.Comparable.CompareTo"/>
            public override int Compare(Product x, Product y)
            {
                return x.Name.CompareTo(y.Name);
            }
        };

        /// <summary>
        /// The PriceSort class provides methods to sort the strings by their price.
        /// </summary>
        /// <seealso cref="Zalralix.FrontEnd.ProductSort.Sorter"/>
        private class PriceSort : Sorter
        {
            /// <summary>
            /// Compares products based upon their price, where a product is considered "owned" is it has
            /// a value larger than all others.
            /// </summary>
            /// <param name="x">The first product.</param>
            /// <param name="y">The second product.</param>
            /// <returns>An integer value where a negative value implies x appears before y in the list, a positive value implies that y appearsbefore x, 
            /// and a value of zero implies that they occur at the same place in the list.</returns>
            /// <seealso cref="System.Decimal.CompareTo"/>
            public override int Compare(Product x, Product y)
            {
                decimal xVal = x.Price;
                decimal yVal = y.Price;

                if(x.Owned) xVal = decimal.MaxValue;
                if(y.Owned) yVal = decimal.MaxValue;

                return xVal.CompareTo(yVal);
            }
        };

        /// <summary>
        /// The CategorySort class provides methods to sort products by the minor and major fields within its category.
        /// </summary>
        /// <seealso cref="Zalralix.FrontEnd.ProductSort.Sorter"/>
        private class CategorySort : Sorter
        {
            /// <summary>
            /// Compares the products based upon their minor category field and their major category fields.
            /// </summary>
            /// <param name="x">The first product.</param>
            /// <param name="y">The second product.</param>
            /// <returns>An integer value where a negative value implies x appears before y in the list, a positive value implies that y appearsbefore x, 
            /// and a value of zero implies that they occur at the same place in the list.</returns>
            /// <seealso cref="System.Comparable.CompareTo"/>
            public override int Compare(Product x, Product y)
            {
                int val = x.CategoryMinor.CompareTo(y.CategoryMinor);
                if(val != 0) return val;
                return x.CategoryMajor.CompareTo(y.CategoryMajor);
            }
        };

        /// <summary>
        /// The DateSort class provides methods to sort the products based upon their release dates.
        /// </summary>
        /// <seealso cref="Zalralix.FrontEnd.ProductSort.Sorter"/>
        private class DateSort : Sorter
        {
            /// <summary>
            /// Compares the products based upon their release dates.
            /// </summary>
            /// <param name="x">The first product.</param>
            /// <param name="y">The second product.</param>
            /// <returns>An integer value where a negative value implies x occurs before y, a positive value implies that y occurs
            /// before x, and a value of zero implies that the objects occurr at the same places in their sort order.</returns>
            /// <seealso cref="System.Comparable.CompareTo"/>
            public override int Compare(Product x, Product y)
            {
                return x.Date.CompareTo(y.Date);
            }
        };
        #endregion

        private LinkedList<Sorter> sorters;
        private DescriptionSort descriptionSorter;
        private PriceSort priceSorter;
        private CategorySort categorySorter;
        private DateSort dateSorter;
        private HardwareSort hardwareSorter;

        private Dictionary<Sorter, byte> indices;

        public ProductSort()
        {
            this.descriptionSorter = new DescriptionSort();
            this.priceSorter = new PriceSort();
            this.categorySorter = new CategorySort();
            this.dateSorter = new DateSort();
            this.hardwareSorter = new HardwareSort();

            this.sorters = new LinkedList<Sorter>(new Sorter[] { hardwareSorter, dateSorter, priceSorter, categorySorter, descriptionSorter});
            this.indices = new Dictionary<Sorter, byte>();

            this.indices.Add(descriptionSorter, 0);
            this.indices.Add(priceSorter, 1);
            this.indices.Add(categorySorter, 2);
            this.indices.Add(dateSorter, 3);
            this.indices.Add(hardwareSorter, 4);

            SortStateInt = Properties.Settings.Default.ModuleSortState;
        }

        private long SortStateInt
        {
            get
            {
                byte[] val = new byte[8];
                if(descriptionSorter.Ascending)
                    val[0] |= (byte)1;
                if(priceSorter.Ascending)
                    val[0] |= (byte)2;
                if(categorySorter.Ascending)
                    val[0] |= (byte)4;
                if(dateSorter.Ascending)
                    val[0] |= (byte)8;

                LinkedListNode<Sorter> cur = this.sorters.First;
                for(int i = 0; i < this.sorters.Count; i++)
                {
                    val[i + 1] = indices[cur.Value];
                    cur = cur.Next;
                }

                return BitConverter.ToInt64(val, 0);
            }
            set
            {
                if(value == 0L)
                    return ;
                //We don't want to get the state from it then.
                byte[] val = BitConverter.GetBytes(value);
                this.descriptionSorter.Ascending = (val[0] & 1) != 0;
                this.priceSorter.Ascending = (val[0] & 2) != 0;
                this.categorySorter.Ascending = (val[0] & 4) != 0;
                this.dateSorter.Ascending = (val[0] & 8) != 0;

                int count = this.sorters.Count;
                this.sorters.Clear();
                for(int i = 0; i < count; i++)
                {
                    foreach(KeyValuePair<Sorter, byte> idx in this.indices)
                    {
                        if(idx.Value == val[i + 1])
                        {
                            this.sorters.AddLast(idx.Key);
                            break;
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Return true if the item passes the current filter.
        /// </summary>
        /// <param name="p">Product to test.</param>
        /// <returns>true when the item should be displayed.</returns>
        public bool FilterItem(Product p)
        {
            // Apply a category filter if it can be intrepreted as a
            // separated list of categories.
            try
            {
                string[] category_filter = Properties.Settings.Default.CategoryFilter.Split(new char[]{'\0'}, StringSplitOptions.RemoveEmptyEntries);
                foreach(string category in category_filter)
                    if(p.CategoryMinor == category)
                        return false;
            }
            catch(Exception)
            {
                // No category filter, erase setting.
                Properties.Settings.Default.CategoryFilter = "";
            }

            if (Properties.Settings.Default.ModuleFilterFree
                && !p.Owned && p.Price > 0)
                return false;
            if (Properties.Settings.Default.ModuleFilterHardware
                && p.ProductIsHardware)
                return false;
            if(Properties.Settings.Default.ModuleFilterInstalled
                && !p.Owned)
                return false;
            return true;
        }

        /// <summary>
        /// Compares two products based upon all different criteria for ordering they have, thus chosen in a predefined manner in the constructor.
        /// </summary>
        /// <param name="x">The first product.</param>
        /// <param name="y">The second product.</param>
        /// <returns>An integer value where a negative value implies x appears before y in the list, a positive value implies that y appearsbefore x, 
        /// and a value of zero implies that they occur at the same place in the list.</returns>
        public int Compare(Product x,Product y)
        {
            int val;
            foreach(Sorter s in this.sorters)
            {
                val = s.Compare(x,y);
                if(s.Ascending)
                    val = -val;
                if(val != 0)
                    return val;
            }
            return 0;
        }

        private void ToggleSort(Sorter s)
        {
            if(sorters.First.Value == s)
            {
                s.Ascending = !s.Ascending;
            }
            else
            {
                sorters.Remove(s);
                sorters.AddFirst(s);
            }
            Properties.Settings.Default.ModuleSortState = SortStateInt;
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Toggles the description sorting state to the next ordering.
        /// </summary>
        public void ToggleDescription()
        {
            ToggleSort(descriptionSorter);
        }
        /// <summary>
        /// Toggles the date sorting to the next ordering.
        /// </summary>
        public void ToggleDate()
        {
            ToggleSort(dateSorter);
        }
        /// <summary>
        /// Toggles the category sorting to the next ordering.
        /// </summary>
        public void ToggleCategory()
        {
            ToggleSort(categorySorter);
        }
        /// <summary>
        /// Toggles the price sorting to the next ordering.
        /// </summary>
        public void TogglePrice()
        {
            ToggleSort(priceSorter);
        }

        private SortState State(Sorter s)
        {
            if(sorters.First.Value != s)
                return SortState.Neither;
            return s.Ascending ? SortState.Ascending : SortState.Descending;
        }
        /// <summary>
        /// Gets the sorting state of the description sorting.
        /// </summary>
        public SortState Description
        {
            get
            {
                return State(this.descriptionSorter);
            }
        }
        /// <summary>
        /// Gets the sorting state of the price sorting.
        /// </summary>
        public SortState Price
        {
            get
            {
                return State(priceSorter);
            }
        }
        /// <summary>
        /// Gets the sorting state of the category sorting.
        /// </summary>
        public SortState Category
        {
            get
            {
                return State(categorySorter);
            }
        }
        /// <summary>
        /// Gets the sorting state of the date sorting.
        /// </summary>
        public SortState Date
        {
            get
            {
                return State(dateSorter);
            }
        }
    }
}
