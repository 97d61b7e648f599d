/*
 * Date nodes for years, months and days, each holding the first day of its period and ordering
 * newest first. An extension method inserts any comparable item into an observable collection at
 * its sorted place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Library.UI
{
    public abstract class DateItemViewModel : CategoryItemViewModel, IComparable
    {
        public DateTime Date { get; }

        protected DateItemViewModel(DateTime date)
        {
            Date = date;
        }

        // Newest first
        public int CompareTo(object? obj)
        {
            // Compares the other date to this one, the reverse of the usual order, so later dates
            // sort first; an argument of another type or null throws.
            return ((DateItemViewModel)obj!).Date.CompareTo(Date);
        }
    }

    public class YearItemViewModel : DateItemViewModel
    {
        public YearItemViewModel(int year) : base(new DateTime(year, 1, 1))
        {
        }
    }

    public class MonthItemViewModel : DateItemViewModel
    {
        public MonthItemViewModel(int year, int month) : base(new DateTime(year, month, 1))
        {
        }
    }

    public class DayItemViewModel : DateItemViewModel
    {
        public DayItemViewModel(int year, int month, int day) : base(new DateTime(year, month, day))
        {
        }
    }

    public static class DateItemViewModelExtensions
    {
        // Inserts the item at its place in the collection's order (for dates, newest first)
        public static void AddSorted<T>(this ObservableCollection<T> collection, T item)
        {
            int index = 0;
            // Walks past every item that sorts at or before the new one, so equal items keep their
            // insertion order. E.g. with [2024, 2022], adding 2023 passes 2024, stops at 2022 and
            // inserts at index 1. Comparer<T>.Default relies on IComparable, so Compare throws for
            // a T without it once the collection has items.
            while (index < collection.Count && Comparer<T>.Default.Compare(collection[index], item) <= 0)
            {
                index++;
            }
            collection.Insert(index, item);
        }
    }
}
