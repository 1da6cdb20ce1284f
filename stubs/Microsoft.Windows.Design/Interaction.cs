// Stand-in for the WPF designer host's extensibility API (Microsoft.Windows.Design.Interaction);
// not the real assembly: only the members Cysavan.Wpf.Design calls. The host that activates
// adorner providers, supplies the selection and lays out adorner panels is not part of it.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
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

    /// <summary>The items selected in the designer, as the host gives them.</summary>
    public abstract class Selection
    {
        public abstract ModelItem PrimarySelection { get; }
    }

    /// <summary>Puts adorners over a model item's view while the provider is active.</summary>
    public abstract class AdornerProvider
    {
        /// <summary>The adorners the host shows over the item.</summary>
        public Collection<UIElement> Adorners { get; } = new Collection<UIElement>();

        public abstract bool IsToolSupported(Tool tool);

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

    /// <summary>The panel that holds adorners; the attached values set on them tell the host how to place them.</summary>
    public class AdornerPanel : Panel
    {
        private static readonly DependencyProperty HorizontalStretchProperty = DependencyProperty.RegisterAttached(
            "HorizontalStretch", typeof(AdornerStretch), typeof(AdornerPanel));

        private static readonly DependencyProperty VerticalStretchProperty = DependencyProperty.RegisterAttached(
            "VerticalStretch", typeof(AdornerStretch), typeof(AdornerPanel));

        private static readonly DependencyProperty PlacementsProperty = DependencyProperty.RegisterAttached(
            "Placements", typeof(AdornerPlacementCollection), typeof(AdornerPanel));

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
