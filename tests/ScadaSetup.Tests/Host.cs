using System;
using System.Windows.Forms;
using Xunit;

// The pages share one display, the registry and process-wide settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scada.Setup.Tests
{
    /// <summary>
    /// Shows a page on a form, as the setup program's main window does, and finds its parts by name.
    /// </summary>
    internal sealed class Host<T> : IDisposable where T : Control, new()
    {
        private readonly Form form = new Form();

        public Host()
        {
            form.Controls.Add(Page);
            form.Show();
        }

        public T Page { get; } = new T();

        public TPart Find<TPart>(string name) where TPart : Control
        {
            return (TPart)Page.Controls.Find(name, true)[0];
        }

        public void Dispose()
        {
            form.Dispose();
        }
    }
}
