// Stand-in for Prism's regions (Prism.Navigation.Regions), which no served package gives: a region
// manager holding named regions, and regions holding the views added to them. A region named in
// XAML (RegionManager.RegionName) on an ItemsControl is created once a region
// manager is attached to that element, and shows its views there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Navigation.Regions
{
    public interface IRegion
    {
        string Name { get; }
        IList<object> Views { get; }
        void Add(object view);
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }
        bool ContainsRegionWithName(string regionName);
        void Add(IRegion region);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();

        public Region(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IList<object> Views => _views;

        public void Add(object view)
        {
            if (_views.Contains(view))
                throw new InvalidOperationException($"The view is already in region \"{Name}\".");
            _views.Add(view);
        }
    }

    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager),
                new PropertyMetadata(null, (d, _) => CreateRegion(d)));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionManager),
                new PropertyMetadata(null, (d, _) => CreateRegion(d)));

        public IRegionCollection Regions { get; } = new RegionCollection();

        public static void SetRegionName(DependencyObject target, string regionName) =>
            target.SetValue(RegionNameProperty, regionName);

        public static string GetRegionName(DependencyObject target) =>
            (string)target.GetValue(RegionNameProperty);

        public static void SetRegionManager(DependencyObject target, IRegionManager value) =>
            target.SetValue(RegionManagerProperty, value);

        public static IRegionManager GetRegionManager(DependencyObject target) =>
            (IRegionManager)target.GetValue(RegionManagerProperty);

        /// <summary>Creates the element's region once it has both a name and a region manager.</summary>
        private static void CreateRegion(DependencyObject target)
        {
            var name = GetRegionName(target);
            // This stub reads the manager only from the element itself. Prism also searches the
            // element's ancestors for a region manager, so a region nested below the element that
            // holds the manager is never created here.
            var manager = GetRegionManager(target);
            if (string.IsNullOrEmpty(name) || manager == null || manager.Regions.ContainsRegionWithName(name))
                return;

            var region = new Region(name);
            ((ObservableCollection<object>)region.Views).CollectionChanged += (_, e) =>
            {
                // Only an ItemsControl shows a region's views here, and only views that are added.
                // Views removed from the region stay in Items, and views in a region on any other
                // element, such as a ContentControl, are kept but never shown. Prism also adapts
                // ContentControl and Selector and keeps removals in step.
                if (target is ItemsControl itemsControl)
                {
                    foreach (var view in e.NewItems ?? new object[0])
                        itemsControl.Items.Add(view);
                }
            };
            manager.Regions.Add(region);
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName] =>
                _regions.TryGetValue(regionName, out var region)
                    ? region
                    : throw new KeyNotFoundException($"The region manager does not contain the \"{regionName}\" region.");

            public bool ContainsRegionWithName(string regionName) => _regions.ContainsKey(regionName);

            public void Add(IRegion region)
            {
                if (_regions.ContainsKey(region.Name))
                    throw new ArgumentException($"Region with name \"{region.Name}\" already exists.");
                _regions.Add(region.Name, region);
            }

            public IEnumerator<IRegion> GetEnumerator() => _regions.Values.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
