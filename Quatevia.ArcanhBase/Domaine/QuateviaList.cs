/*
 * Extends BindingList with sorting on one property, so bound grids can sort it, and with Convertir
 * to map all items into a new List. ApplySortCore sorts the underlying list in place and then
 * raises a Reset ListChanged event; RemoveSortCore only resets the sort state.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Quatevia.ArcanhBase.Domaine
{
    //http://msdn.microsoft.com/fr-fr/library/ms993236.aspx
    public class QuateviaList<T> : BindingList<T>
    {
        /// <summary>
        /// Casts Items to List&lt;T&gt;, which holds when the parameterless BindingList constructor
        /// built the list; the result is a new list, so changing it leaves this one untouched.
        /// </summary>
        public List<TOutput> Convertir<TOutput>(Converter<T, TOutput> converter)
        {
            return (this.Items as List<T>).ConvertAll<TOutput>(converter);
        }
            
        bool _isSorted;
        System.ComponentModel.ListSortDirection _sortDirection = ListSortDirection.Ascending;
        PropertyDescriptor _sortProperty;

        protected override bool SupportsSortingCore
        {
            // Returning true lets bound controls such as a DataGridView call ApplySortCore when a
            // column header is clicked.
            get { return true;}
        }

        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        /// <summary>
        /// Resets direction and property and clears the sorted flag; the list keeps its current order.
        /// </summary>
        protected override void RemoveSortCore()
        {
            _isSorted = false;
            _sortDirection = ListSortDirection.Ascending;
            _sortProperty = null;
        }

        /// <summary>
        /// Direction and property are stored before the checks, so a null property leaves them set
        /// but returns without sorting or changing IsSortedCore.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            _sortProperty = prop;
            _sortDirection = direction;

            if (_sortProperty == null) 
                return;
            var targetList = this.Items as List<T>;
            if (targetList == null) 
                return;
            
            //Garantit un ordre de tri déterministe qui donne un résultat identique à chaque fois sur deux tris successifs.
            targetList.Sort((lhs, rhs) =>
                {
                    // Null items and null values compare as smallest: ascending puts them first,
                    // descending last. Values use IComparable when available; otherwise equal
                    // values give 0 and others fall back to comparing their ToString text.
                    var lhsValue = lhs == null ? null : _sortProperty.GetValue(lhs);
                    var rhsValue = rhs == null ? null : _sortProperty.GetValue(rhs);
                    int result = 0;
                    if (lhsValue == null && rhsValue == null)
                        result = 0;
                    else if (lhsValue == null)
                        result = -1;
                    else if (rhsValue == null)
                        result = 1;
                    else
                    {
                        if (lhsValue is IComparable)
                            result = ((IComparable)lhsValue).CompareTo(rhsValue);
                        else if (lhsValue.Equals(rhsValue))
                            result = 0;
                        else
                            result = lhsValue.ToString().CompareTo(rhsValue.ToString());
                    }
                    // Descending negates the ascending result: CompareTo giving -1 for 3 against 5
                    // becomes 1.
                    if (_sortDirection == ListSortDirection.Descending)
                        result = -result;
                    return result;
                });
            
            _isSorted = true;
            // Reset with index -1 tells bound controls the whole list changed, since items moved
            // without individual events.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));

        }

    }

}
