/*
 * FixupCollection skips an item it already holds, whether it comes through Add or Insert, and
 * Clear reports the removed items as one Remove event each, in their order.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Valvobex.Model.Entities;
using Xunit;

namespace Valvobex.Model.Entities.Tests
{
    public class FixupCollectionTests
    {
        [Fact]
        public void AddingAnItemAlreadyHeldIsSkipped()
        {
            var a = new object();
            var b = new object();
            // The initializer calls Add three times and the second a is skipped; the Insert of b
            // below is skipped too, so the order stays a, b.
            var items = new FixupCollection<object> { a, b, a };
            items.Insert(0, b);

            Assert.Equal(new[] { a, b }, items);
        }

        [Fact]
        public void ClearRaisesOneRemovePerItem()
        {
            var items = new FixupCollection<string> { "x", "y", "z" };
            var removed = new List<object>();
            items.CollectionChanged += (s, e) =>
            {
                Assert.Equal(NotifyCollectionChangedAction.Remove, e.Action);
                removed.AddRange(e.OldItems.Cast<object>());
            };

            items.Clear();

            Assert.Empty(items);
            // Each event carries one removed item, and they arrive in the order x, y, z.
            Assert.Equal(new object[] { "x", "y", "z" }, removed);
        }
    }
}
