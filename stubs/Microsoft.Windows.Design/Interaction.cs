// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Interaction);
// not the real assembly: only the members Cysavan.Wpf.Design calls. The host that activates
// adorner providers and lays out their adorner panels is not part of it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Design.Features;
using Microsoft.Windows.Design.Model;

namespace Microsoft.Windows.Design.Interaction
{
    /// <summary>A tool of the designer surface (selection, creation, ...).</summary>
    public class Tool
    {
    }

    /// <summary>The tool that selects items on the designer surface.</summary>
    public class SelectionTool : Tool
    {
    }

    /// <summary>The items selected in the designer; the first one is the primary selection.</summary>
    public class Selection
    {
        private readonly ModelItem[] _selectedObjects;

        public Selection(params ModelItem[] selectedObjects)
        {
            _selectedObjects = selectedObjects;
        }

        public ModelItem PrimarySelection
        {
            get { return _selectedObjects.Length > 0 ? _selectedObjects[0] : null; }
        }

        public IEnumerable<ModelItem> SelectedObjects
        {
            get { return _selectedObjects; }
        }
    }

    /// <summary>Puts adorners over a model item's view while the provider is active.</summary>
    public abstract class AdornerProvider : FeatureProvider
    {
        private readonly Collection<UIElement> _adorners = new Collection<UIElement>();

        /// <summary>The adorners the host shows over the item.</summary>
        public Collection<UIElement> Adorners
        {
            get { return _adorners; }
        }

        public virtual bool IsToolSupported(Tool tool)
        {
            return true;
        }

        /// <summary>Called by the host when the provider starts serving the item.</summary>
        protected virtual void Activate(ModelItem item)
        {
        }

        /// <summary>Called by the host when the provider stops serving its item.</summary>
        protected virtual void Deactivate()
        {
        }
    }

    /// <summary>An adorner provider for the primary selection.</summary>
    public abstract class PrimarySelectionAdornerProvider : AdornerProvider
    {
    }

    public enum AdornerStretch
    {
        None,
        Stretch
    }

    /// <summary>Size and position terms of an adorner relative to the adorned content and to itself.</summary>
    public class AdornerPlacementCollection : Collection<Tuple<string, double, double>>
    {
        public void SizeRelativeToContentWidth(double factor, double offset)
        {
            Add(Tuple.Create(nameof(SizeRelativeToContentWidth), factor, offset));
        }

        public void SizeRelativeToAdornerDesiredHeight(double factor, double offset)
        {
            Add(Tuple.Create(nameof(SizeRelativeToAdornerDesiredHeight), factor, offset));
        }

        public void PositionRelativeToAdornerHeight(double factor, double offset)
        {
            Add(Tuple.Create(nameof(PositionRelativeToAdornerHeight), factor, offset));
        }

        public void PositionRelativeToContentHeight(double factor, double offset)
        {
            Add(Tuple.Create(nameof(PositionRelativeToContentHeight), factor, offset));
        }
    }

    /// <summary>The panel that holds adorners; its attached properties tell the host how to place them.</summary>
    public class AdornerPanel : Panel
    {
        public static readonly DependencyProperty HorizontalStretchProperty = DependencyProperty.RegisterAttached(
            "HorizontalStretch", typeof(AdornerStretch), typeof(AdornerPanel), new PropertyMetadata(AdornerStretch.None));

        public static readonly DependencyProperty VerticalStretchProperty = DependencyProperty.RegisterAttached(
            "VerticalStretch", typeof(AdornerStretch), typeof(AdornerPanel), new PropertyMetadata(AdornerStretch.None));

        public static readonly DependencyProperty PlacementsProperty = DependencyProperty.RegisterAttached(
            "Placements", typeof(AdornerPlacementCollection), typeof(AdornerPanel), new PropertyMetadata(null));

        public static void SetHorizontalStretch(DependencyObject adorner, AdornerStretch value)
        {
            adorner.SetValue(HorizontalStretchProperty, value);
        }

        public static void SetVerticalStretch(DependencyObject adorner, AdornerStretch value)
        {
            adorner.SetValue(VerticalStretchProperty, value);
        }

        public static void SetPlacements(DependencyObject adorner, AdornerPlacementCollection value)
        {
            adorner.SetValue(PlacementsProperty, value);
        }
    }
}
