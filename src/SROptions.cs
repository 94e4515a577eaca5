/*
 * Holds one options object, created after the first scene loads and registered with SRDebugger's
 * internal options registry. The nested attributes only pass their arguments on to SRDebugger's
 * own attribute types, under shorter names, for use on members of this class. OnPropertyChanged
 * raises both the public SROptionsPropertyChanged event and the INotifyPropertyChanged event,
 * which is implemented explicitly over a private event.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.Scripting;

[Preserve]
public class SROptions : INotifyPropertyChanged
{
    private static SROptions _current;

    /// <summary>
    /// Null until OnStartup has run after scene load.
    /// </summary>
    public static SROptions Current
    {
        get
        {
            return _current;
        }
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    public static void OnStartup()
    {
        _current = new SROptions();

        // Register with Internal Options Registry
        SRF.Service.SRServiceManager.GetService<SRDebugger.Internal.InternalOptionsRegistry>().AddOptionContainer(Current);
    }

    #region Attributes
    
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameAttribute(string displayName) : base(displayName)
        { }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : SRDebugger.SortAttribute
    {
        public SortAttribute(int priority) : base(priority)
        { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : SRDebugger.IncrementAttribute
    {
        public IncrementAttribute(double increment) : base(increment)
        { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : SRDebugger.NumberRangeAttribute
    {
        public NumberRangeAttribute(double min, double max) : base(min, max)
        { }
    }
    
    #endregion

    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Callers pass the property name, and both handler sets receive it; the interface handlers get
    /// it wrapped in PropertyChangedEventArgs.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }

        if (InterfacePropertyChangedEventHandler != null)
        {
            InterfacePropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private event PropertyChangedEventHandler InterfacePropertyChangedEventHandler;

    /// <summary>
    /// Explicit implementation lets the public PropertyChanged keep its own delegate type, while
    /// code using the object through INotifyPropertyChanged can still subscribe.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add
        {
            InterfacePropertyChangedEventHandler += value;
        }
        remove
        {
            InterfacePropertyChangedEventHandler -= value;
        }
    }
}
