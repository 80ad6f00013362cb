/*
 * Static helpers for WPF views. They read the main window title, detect design mode, show a
 * message after copying it to the clipboard, search the visual tree, walk up logical parents and
 * create objects only outside the designer. The tree searches recurse through VisualTreeHelper
 * children and stop at the first element of the requested type that passes the predicate.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalraTra.ClientWpf.Util
{
    public class XamlUtil
    {
        
        public static string AppTitel()
        {
           // This needs a running application whose MainWindow is set.
           var titel = Application.Current.MainWindow.Title;
           return titel;
        }
        public static bool IsInDesignTool()
        {
            // A new DependencyObject is enough here, because GetIsInDesignMode on it reports
            // whether a designer is hosting the code.
            var fe = new DependencyObject();
            return DesignerProperties.GetIsInDesignMode(fe);
        }


        public static void  ShowMessageAndCopy(string msg, string title)
        {
            // The clipboard gets the text before the note is appended, so only the caller's
            // message is copied.
            System.Windows.Clipboard.SetText(msg);
            msg += "\r\n\r\nText above is copied to clibboard";
            MessageBox.Show(msg, title);
        }
        public static bool ValidateView(DependencyObject obj)
        {
            //Tjek et område i UI objektrees for om der er valideringsfejl eksisterende på styrings objekter
            return ValidateView<Control>(obj,o => Validation.GetHasError(o));
        }
        /// <summary>
        /// The search is depth first: a node is tested before its children and the first match ends
        /// the walk. A null start returns false.
        /// </summary>
        public static bool ValidateView<T>(DependencyObject obj, Func<T, bool> predicate) where T : DependencyObject
        {
            if (obj == null) return false;
            var vis = obj as T;
            if (vis != null && predicate(vis)) return true; ;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                if (ValidateView(VisualTreeHelper.GetChild(obj, i), predicate)) return true;
            return false;
            
        }
        
        public static T GetParentOfType<T>(DependencyObject obj) where T : DependencyObject
        {
            // Walks FrameworkElement.Parent, which is the logical parent. It returns null when it
            // reaches a node that is not a FrameworkElement before finding a match.
            if (obj == null || obj is T) return (T)obj;
            var fe = obj as FrameworkElement;
            if (fe == null) return null;
            return GetParentOfType<T>(fe.Parent);
        }
        /// <summary>
        /// Bruges til at søge efter noget på forms. Begyndende med hele formError
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static bool VisualTreeExpression<T>(DependencyObject obj, Func<T, bool> expression) where T : DependencyObject
        {
            if (obj == null) return false;
            var vis = obj as T;
            if (vis != null && expression(vis)) return true; ;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                if (VisualTreeExpression(VisualTreeHelper.GetChild(obj, i), expression)) return true; 
            return false;
        }

        public static T VisualTreeFind<T>(DependencyObject obj, Func<T, bool> expression) where T : DependencyObject
        {
            if (obj == null) return null;
            var vis = obj as T;
            if (vis != null && expression(vis)) return vis;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                if ((vis = VisualTreeFind(VisualTreeHelper.GetChild(obj, i), expression)) != null) return vis;
            return null;
        }
        // Oprette klasser i XAML hvis klasserne indeholder Nullable references og det 
        // giver problemer i forhold til runtime errors på henholdsvis muliter, int og Datetime?
        public static T RunTimeCreate<T>() where T : class, new()
        {
            // In the designer this returns null instead of constructing T.
            return (IsInDesignTool()) ? null : new T();
        }
    }       
}
