/*
 * Checks that an Observable subclass raises PropertyChanged with itself as sender and the right
 * property name, whether the name comes from a lambda or from a string. It also checks that
 * PropertyHelper reads the same name from an expression.
 */
using System.Collections.Generic;
using Valvobex.Atlas.Wpf.Common.Mvvm;
using Xunit;

public class ObservableTests
{
    private class Item : Observable
    {
        private int _count;

        public int Count
        {
            get { return _count; }
            // The test expects this lambda to produce the name "Count", so renaming the property
            // keeps the event in step without a string literal.
            set { _count = value; OnPropertyChanged(() => Count); }
        }

        public void Touch(string name)
        {
            OnPropertyChanged(name);
        }
    }

    [Fact]
    public void PropertyChangedCarriesThePropertyName()
    {
        var item = new Item();
        var names = new List<string>();
        item.PropertyChanged += (s, e) => { Assert.Same(item, s); names.Add(e.PropertyName); };

        item.Count = 3;
        item.Touch("Other");

        // Order counts here: the setter's event must arrive before the one Touch raises.
        Assert.Equal(new[] { "Count", "Other" }, names);
        Assert.Equal("Count", PropertyHelper.GetPropertyName(() => item.Count));
    }
}
