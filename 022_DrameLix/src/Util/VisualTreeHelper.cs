/*
 * Extension methods that search a MAUI element tree, upward through Parent or downward through
 * Content or Children properties found by reflection.
 */
using System.Reflection;

namespace DrameLix.Util;

public static class VisualTreeHelper
{
    /// <summary>
    /// Returns the element itself if it is a T, else the nearest matching ancestor, else null.
    /// </summary>
    public static T GetParent<T>(this Microsoft.Maui.Controls.Element element) where T : Microsoft.Maui.Controls.Element
    {
        if (element is T)
            return element as T;

        if (element?.Parent != null) return element.Parent.GetParent<T>();
        
        return null;
    }  

    public static IEnumerable<T> GetChildren<T>(this Microsoft.Maui.Controls.Element element) where T : Microsoft.Maui.Controls.Element
    {
        // When a Content property exists, only its value is searched and Children is never read,
        // even if that value is not an Element.
        var property = element?.GetType().GetRuntimeProperties().FirstOrDefault(w => w.Name == "Content");
        if (property != null)
        {
            var content = property.GetValue(element);
            var bind = content as Microsoft.Maui.Controls.Element;
            if (bind != null)
            {
                if (bind is T)
                {
                    yield return bind as T;
                }

                foreach (var child in bind.GetChildren<T>())
                {
                    yield return child;
                }
            }
            yield break;
        }

        // Yields depth-first in pre-order, each match before its descendants; the start element is
        // never yielded.
        var collprop = element?.GetType().GetRuntimeProperties().FirstOrDefault(w => w.Name == "Children");
        if (collprop != null)
        {
            var collection = collprop.GetValue(element) as System.Collections.IEnumerable;
            foreach (var obj in collection)
            {
                var bind = obj as Microsoft.Maui.Controls.Element;
                if (bind != null)
                {
                    if (bind is T)
                    {
                        yield return bind as T;
                    }
                    foreach (var child in bind.GetChildren<T>())
                    {
                        yield return child;
                    }
                }
            }
        }
    }
}
