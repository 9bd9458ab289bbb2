// Stand-in for Xamarin.Forms' layouts: only the members GALNORA calls. A grid keeps its children in the order added.
using System.Collections.Generic;

namespace Xamarin.Forms
{
    // Sizes are not laid out on a console: they are taken and left unused
    public struct Thickness
    {
        public Thickness(double uniformSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
        }

        public static implicit operator Thickness(double uniformSize)
        {
            return new Thickness(uniformSize);
        }
    }

    public class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    public class StackLayout : Layout
    {
        public double Spacing { get; set; }
        public List<View> Children { get; } = new List<View>();
    }

    public enum GridUnitType { Absolute, Star }

    public struct GridLength
    {
        /// <summary>
        /// Value and unit are dropped, where Xamarin.Forms keeps them as Value and GridUnitType.
        /// </summary>
        public GridLength(double value, GridUnitType gridUnitType)
        {
        }
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; }
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; }
    }

    public class RowDefinitionCollection : List<RowDefinition>
    {
    }

    public class ColumnDefinitionCollection : List<ColumnDefinition>
    {
    }

    public class GridChildren : List<View>
    {
        /// <summary>
        /// Column left and row top are dropped; Xamarin.Forms places the child at that cell.
        /// </summary>
        public void Add(View view, int left, int top)
        {
            Add(view);
        }
    }

    public class Grid : Layout
    {
        public double RowSpacing { get; set; }
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
        public GridChildren Children { get; } = new GridChildren();
    }
}
