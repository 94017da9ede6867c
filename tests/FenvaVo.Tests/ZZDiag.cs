using System;
using System.Windows.Forms;
using Xunit;
namespace FenvaVo.Tests
{
	public class ZZDiag
	{
		[Fact]
		public void A_Drag()
		{
			new GridTests().DraggingAHeaderToTheGroupBoxGroupsAndTheExpandBoxCollapses();
			Console.WriteLine("drag thread " + System.Threading.Thread.CurrentThread.ManagedThreadId);
		}
		[Fact]
		public void B_Tasks()
		{
			Console.WriteLine("tasks thread " + System.Threading.Thread.CurrentThread.ManagedThreadId);
			var form = new Form();
			var p = new Panel();
			p.Disposed += (s, e) => Console.WriteLine("PANEL DISPOSED " + Environment.StackTrace);
			form.Controls.Add(p);
			form.Show();
			Application.DoEvents();
			Console.WriteLine("panel disposed? " + p.IsDisposed + " form " + form.IsDisposed);
			form.Dispose();
		}
	}
}
