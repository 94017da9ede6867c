// Stand-in for the Silverlight host's members of System.Windows.Application that WPF lacks:
// Application.Host (System.Windows.Interop.SilverlightHost, whose Content is the plug-in's content area)
// and Application.RootVisual. Under WPF the content area is the main window's root element.
using System.Runtime.CompilerServices;
using System.Windows.Interop;

namespace System.Windows
{
    public static class SilverlightApplication
    {
        private static readonly ConditionalWeakTable<Application, SilverlightHost> _hosts = new ConditionalWeakTable<Application, SilverlightHost>();

        extension(Application app)
        {
            public SilverlightHost Host
            {
                get { return _hosts.GetValue(app, a => new SilverlightHost(a)); }
            }

            public UIElement RootVisual
            {
                get { return app.MainWindow?.Content as UIElement; }
            }
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        internal SilverlightHost(Application app)
        {
            Content = new Content(app);
        }

        public Content Content { get; }
    }

    public class Content
    {
        private readonly Application _app;
        private Window _window;
        private EventHandler _resized;

        internal Content(Application app)
        {
            _app = app;
        }

        public double ActualWidth
        {
            get { return (_app.RootVisual as FrameworkElement)?.ActualWidth ?? 0; }
        }

        public double ActualHeight
        {
            get { return (_app.RootVisual as FrameworkElement)?.ActualHeight ?? 0; }
        }

        public event EventHandler Resized
        {
            add
            {
                // If MainWindow is null, this add hooks no window. Silverlight raises Resized on
                // any content resize.
                if (_window == null && _app.MainWindow != null)
                {
                    _window = _app.MainWindow;
                    _window.SizeChanged += (s, e) => _resized?.Invoke(this, EventArgs.Empty);
                }
                _resized += value;
            }
            remove { _resized -= value; }
        }
    }
}
