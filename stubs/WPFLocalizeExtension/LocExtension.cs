// Stand-in for WPFLocalizeExtension.Extensions.LocExtension and FELoc (see LocalizeDictionary.cs).
// A key is "Assembly:Dictionary:Key", or just "Key" with the assembly and dictionary taken from the
// ResxLocalizationProvider.DefaultAssembly / DefaultDictionary set on an enclosing element. The target
// is set now and again whenever LocalizeDictionary.Instance.Culture changes; a key not found shows as itself.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using WPFLocalizeExtension.Engine;
using WPFLocalizeExtension.Providers;

namespace WPFLocalizeExtension.Extensions
{
    [MarkupExtensionReturnType(typeof(object))]
    public class LocExtension : MarkupExtension
    {
        private WeakReference target;
        private object targetProperty;

        public LocExtension()
        {
        }

        public LocExtension(string key)
        {
            Key = key;
        }

        [ConstructorArgument("key")]
        public string Key { get; set; }

        /// <summary>Binds the localized text to targetProperty (a DependencyProperty or a PropertyInfo) of targetObject.</summary>
        public bool SetBinding(object targetObject, object targetProperty)
        {
            if (targetObject == null || !(targetProperty is DependencyProperty || targetProperty is PropertyInfo))
            {
                return false;
            }
            if (targetProperty is DependencyProperty && !(targetObject is DependencyObject))
            {
                return false;
            }
            if (target == null)
            {
                // Held by the dictionary so the text follows later culture changes; dropped once the
                // target is gone.
                LocalizeDictionary.Instance.PropertyChanged += Culture_Changed;
            }
            target = new WeakReference(targetObject);
            this.targetProperty = targetProperty;
            Update();
            return true;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var provideValueTarget = serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (provideValueTarget?.TargetObject is DependencyObject element && provideValueTarget.TargetProperty is DependencyProperty property)
            {
                SetBinding(element, property);
                if (element is FrameworkElement frameworkElement)
                {
                    // The default assembly and dictionary are inherited, so they are known once the element is in its tree.
                    frameworkElement.Loaded += (s, e) => Update();
                }
                return Resolve(element);
            }
            // In a template or style the target is shared: give the text as it reads now.
            return Resolve(null);
        }

        private void Culture_Changed(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(LocalizeDictionary.Culture))
            {
                return;
            }
            if (target?.Target == null)
            {
                LocalizeDictionary.Instance.PropertyChanged -= Culture_Changed;
                return;
            }
            Update();
        }

        private void Update()
        {
            object targetObject = target?.Target;
            if (targetObject == null)
            {
                return;
            }
            string value = Resolve(targetObject as DependencyObject);
            if (targetProperty is DependencyProperty dependencyProperty)
            {
                ((DependencyObject)targetObject).SetValue(dependencyProperty, value);
            }
            else
            {
                ((PropertyInfo)targetProperty).SetValue(targetObject, value, null);
            }
        }

        internal string Resolve(DependencyObject element)
        {
            return ResxLocalizationProvider.GetLocalizedString(Key, element) ?? Key;
        }
    }

    /// <summary>An element that holds a localized text in Content, for other elements to bind to.</summary>
    public class FELoc : FrameworkElement
    {
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register(
            nameof(Key), typeof(string), typeof(FELoc), new PropertyMetadata(null, (d, e) => ((FELoc)d).Update()));

        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(
            nameof(Content), typeof(object), typeof(FELoc), new PropertyMetadata(null));

        public FELoc()
        {
            Loaded += (s, e) => Update();
            PropertyChangedEventManager.AddHandler(LocalizeDictionary.Instance, (s, e) => Update(), nameof(LocalizeDictionary.Culture));
        }

        public string Key
        {
            get => (string)GetValue(KeyProperty);
            set => SetValue(KeyProperty, value);
        }

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        private void Update()
        {
            Content = ResxLocalizationProvider.GetLocalizedString(Key, this) ?? Key;
        }
    }
}

namespace WPFLocalizeExtension.Providers
{
    public class ResxLocalizationProvider
    {
        public static readonly DependencyProperty DefaultAssemblyProperty = DependencyProperty.RegisterAttached(
            "DefaultAssembly", typeof(string), typeof(ResxLocalizationProvider),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty DefaultDictionaryProperty = DependencyProperty.RegisterAttached(
            "DefaultDictionary", typeof(string), typeof(ResxLocalizationProvider),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static string GetDefaultAssembly(DependencyObject obj) => (string)obj.GetValue(DefaultAssemblyProperty);

        public static void SetDefaultAssembly(DependencyObject obj, string value) => obj.SetValue(DefaultAssemblyProperty, value);

        public static string GetDefaultDictionary(DependencyObject obj) => (string)obj.GetValue(DefaultDictionaryProperty);

        public static void SetDefaultDictionary(DependencyObject obj, string value) => obj.SetValue(DefaultDictionaryProperty, value);

        /// <summary>
        /// Looks up "Assembly:Dictionary:Key", "Dictionary:Key" or "Key"; the parts left out come from the
        /// defaults set on element or an enclosing element. Null when not found.
        /// </summary>
        internal static string GetLocalizedString(string key, DependencyObject element)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            string[] parts = key.Split(':');
            string name = parts[parts.Length - 1];
            string dictionary = parts.Length >= 2 ? parts[parts.Length - 2] : (element != null ? GetDefaultDictionary(element) : null);
            string assembly = parts.Length >= 3 ? parts[parts.Length - 3] : (element != null ? GetDefaultAssembly(element) : null);
            return LocalizeDictionary.GetLocalizedString(assembly, dictionary, name);
        }
    }
}
