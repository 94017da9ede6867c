/*
 * Carries a locale XML string to LocaleChanged handlers through a read-only property. Disposing it
 * does not clean up anything itself. The virtual Dispose(bool) is left for subclasses to override.
 */
namespace FenvaVo.Shared
{
using System;


public class LocaleChangedEventArgs : IDisposable
{
    private string m_localeXML;

    public LocaleChangedEventArgs(string xml)
    {
        this.m_localeXML = xml;
    }


    private LocaleChangedEventArgs()
    {
    }


    public string LocaleXML
    {
        get
        {
            return this.m_localeXML;
        }
    }

    protected virtual void Dispose(bool disposing)
    {
    }
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

}
