/*
 * Provides one shared notifier through which parts of the program raise and hear global UI
 * changes: visual manager, large-images mode, locale, customize mode, popup menu opening and
 * opened, and window corners type. Callers get the object from GetInstance, subscribe to its
 * events, and call the matching Fire method to raise one. Each Fire method checks for subscribers
 * first, so firing with none attached does nothing.
 */
namespace FenvaVo.Shared
{
using System;
public class GlobalNotifier
{
    /// <summary>
    /// Holds the single instance. It stays null until the first GetInstance call.
    /// </summary>
    private static GlobalNotifier m_notifier = null; 
    /// <summary>
    /// The locale XML handed to LocaleChanged listeners. It must be set before FireLocaleChanged is
    /// called, or nothing is raised.
    /// </summary>
    public static string LocaleXML = "";

    private GlobalNotifier()
    {
    }


    /// <summary>
    /// Creates the instance on first use and returns that same object on every later call.
    /// </summary>
    public static GlobalNotifier GetInstance()
    {
        if (GlobalNotifier.m_notifier == null)
        {
            GlobalNotifier.m_notifier = new GlobalNotifier();
        }
        return GlobalNotifier.m_notifier;
    }

    public void FireVisualManagerChanged()
    {
        EventArgs Args = new EventArgs();
        if (this.VisualManagerChanged != null)
        {
            this.VisualManagerChanged(this, Args);
        }
    }

    public event EventHandler VisualManagerChanged;
        
    public void FireLargeImagesModeChanged()
    {
        EventArgs Args = new EventArgs();
        if (this.LargeImagesModeChanged != null)
        {
            this.LargeImagesModeChanged(this, Args);
        }
    }

    public event EventHandler LargeImagesModeChanged;
        
    public void FireLocaleChanged()
    {
        // An empty LocaleXML raises no event, so listeners never receive empty locale text.
        if (GlobalNotifier.LocaleXML.Length != 0)
        {
            LocaleChangedEventArgs args = new LocaleChangedEventArgs(GlobalNotifier.LocaleXML);
            if (this.LocaleChanged != null)
            {
                this.LocaleChanged(this, args);
            }
        }
    }


    public event LocaleChangedEventHandler LocaleChanged;

    public void FireCustomizeModeChanged()
    {
        EventArgs args = new EventArgs();
        if (this.CustomizeModeChanged != null)
        {
            this.CustomizeModeChanged(this, args);
        }
    }


    public event EventHandler CustomizeModeChanged;
        
    public void FirePopupMenuOpening()
    {
        EventArgs args = new EventArgs();
        if (this.PopupMenuOpening != null)
        {
            this.PopupMenuOpening(this, args);
        }
    }

    public event EventHandler PopupMenuOpening;
        
    public void FirePopupMenuOpened()
    {
        EventArgs args = new EventArgs();
        if (this.PopupMenuOpened != null)
        {
            this.PopupMenuOpened(this, args);
        }
    }

    public event EventHandler PopupMenuOpened;
        
    public void FireWindowCornersTypeChanged()
    {
        EventArgs args = new EventArgs();
        if (this.WindowCornersTypeChanged != null)
        {
            this.WindowCornersTypeChanged(this, args);
        }
    }

    public event EventHandler WindowCornersTypeChanged;
}


}
