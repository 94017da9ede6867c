using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using BindingFlags = System.Reflection.BindingFlags;
using FenvaVo.Controls.Gauges;
using Xunit;

namespace FenvaVo.Tests
{
    public class GaugesTests
    {
        /// <summary>
        /// A type descriptor context with no container, instance or property, whose GetService
        /// always returns null, so no designer service is ever found through it.
        /// </summary>
        class NoHostContext : System.ComponentModel.ITypeDescriptorContext
        {
            public System.ComponentModel.IContainer Container => null;
            public object Instance => null;
            public System.ComponentModel.PropertyDescriptor PropertyDescriptor => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
            public object GetService(Type serviceType) => null;
        }

        // A 200x200 gauge: centre (100, 100), radius 100.
        static Scale NewScale(bool withParent = true)
        {
            return new Scale(withParent ? new Gauge { Size = new Size(200, 200) } : null);
        }

        /// <summary>
        /// Collects the names of PropertyChanged in the order they are raised; the list keeps
        /// growing until the test clears it.
        /// </summary>
        static List<string> Record(Pointer pointer)
        {
            List<string> names = new List<string>();
            pointer.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            return names;
        }

        [Fact]
        public void PointerOnScaleBuildsEachStyleAtItsValue()
        {
            Pointer pointer = new Pointer();
            pointer.SetScale(NewScale());
            foreach (PointerStyle style in Enum.GetValues(typeof(PointerStyle)))
            {
                pointer.Style = style;
                // Once the pointer has a scale, every style builds a path of more than one point.
                Assert.True(pointer._geometry.PointCount > 1, style.ToString());
            }
            pointer.Style = PointerStyle.NeedleTriangle;
            pointer.Value = 50;     // half of 0..100 is straight up: the tip sits on top of the dial
            // The test takes point 2 of the NeedleTriangle path as its tip.
            PointF tip = pointer._geometry.PathPoints[2];
            Assert.Equal(100f, tip.X, 3);
            Assert.Equal(0f, tip.Y, 3);
            pointer.Value = 0;      // ValueFrom lies at 225°, lower left
            tip = pointer._geometry.PathPoints[2];
            // Radius 100 at 225° gives 100 × cos 45° = 70.71 on each axis; screen Y grows
            // downward, so lower left is (29.29, 170.71).
            Assert.Equal(100 - 70.71f, tip.X, 1);
            Assert.Equal(100 + 70.71f, tip.Y, 1);
        }

        [Fact]
        public void WidthLengthStyleExtendedRaiseOnlyWithScaleColoursAlwaysValueNever()
        {
            Pointer pointer = new Pointer();
            List<string> names = Record(pointer);
            Action change = () =>
            {
                pointer.Width = pointer.Width + 1;
                pointer.Length = pointer.Length - 1;
                pointer.Style = PointerStyle.MarkerDiamond;
                pointer.Extended = !pointer.Extended;
                pointer.Value = pointer.Value + 1;
                pointer.FillColor = Color.Red;
                pointer.StrokeColor = Color.Blue;
            };
            // With no scale only the two colour setters raise; Value raises nothing either with or
            // without a scale.
            change();
            Assert.Equal(new[] { "FillColor", "StrokeColor" }, names);
            names.Clear();
            pointer.SetScale(NewScale());
            change();
            Assert.Equal(new[] { "Width", "Length", "Style", "Extended", "FillColor", "StrokeColor" }, names);
        }

        [Fact]
        public void ValueOutsideScaleRangeIsDroppedOnlyWithScale()
        {
            Pointer pointer = new Pointer();
            pointer.Value = 150;
            Assert.Equal(150f, pointer.Value);
            Scale scale = NewScale();
            scale.ValueFrom = 10;
            scale.ValueTo = 20;
            pointer.SetScale(scale);
            pointer.Value = 15;
            // 25 and 5 lie outside 10..20, so Value stays 15; before SetScale, 150 was kept
            // because no range applied.
            pointer.Value = 25;
            pointer.Value = 5;
            Assert.Equal(15f, pointer.Value);
        }

        [Fact]
        public void LengthOutsideZeroToHundredIsIgnored()
        {
            Pointer pointer = new Pointer();
            List<string> names = Record(pointer);
            pointer.SetScale(NewScale());
            // Neither 0 nor 101 is accepted, so Length keeps 100 and no change is raised.
            pointer.Length = 0;
            pointer.Length = 101;
            Assert.Equal(100f, pointer.Length);
            Assert.Empty(names);
        }

        [Fact]
        public void ColoursReachTheGaugeOnlyWhenTheScaleHasAParent()
        {
            Pointer pointer = new Pointer();
            pointer.SetScale(NewScale(false));
            pointer.FillColor = Color.Red;      // no parent: nothing to tell

            Scale scale = NewScale();
            int changes = 0;
            scale.GetParent().CustomColors.ColorsChanged += (s, e) => changes++;
            pointer.SetScale(scale);            // a new scale refreshes the colours
            pointer.SetScale(scale);            // the same scale again does not
            pointer.StrokeColor = Color.Blue;
            // One change comes from the first SetScale and one from StrokeColor; the repeated
            // SetScale and the parentless FillColor add none.
            Assert.Equal(2, changes);
        }

        [Fact]
        public void MarkersLeaveTheShadowEmptyNeedlesDoNot()
        {
            Pointer pointer = new Pointer();
            pointer.CreateShape(new PointF(100, 100), 0, 80, (float)Math.PI / 4);
            Assert.True(pointer._geometryShadow.PointCount > 0);
            pointer.Style = PointerStyle.MarkerDiamond;
            pointer.CreateShape(new PointF(100, 100), 0, 80, (float)Math.PI / 4);
            Assert.True(pointer._geometry.PointCount > 0);
            // The diamond marker fills the main path and leaves the shadow with no points, while
            // the default style above gave it some.
            Assert.Equal(0, pointer._geometryShadow.PointCount);
        }

        [Fact]
        public void PointerCollectionEditorCreatesPointers()
        {
            Type editorType = typeof(Pointer).Assembly.GetType("FenvaVo.Controls.Gauges.PointerCollectionEditor");
            object editor = Activator.CreateInstance(editorType, typeof(Collection<Pointer>));
            // The editor type and the members used here are not public, so they are reached by
            // reflection.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // EditValue hands the editor its context; Mono's GetService needs one. This one is
            // outside any designer host, so the item is made by TypeDescriptor.
            editorType.BaseType.GetField("context", flags).SetValue(editor, new NoHostContext());
            Type[] types = (Type[])editorType.GetProperty("NewItemTypes", flags).GetValue(editor);
            // types[0] is the first item type the editor offers; the item is built from it.
            object item = editorType.GetMethod("CreateInstance", flags).Invoke(editor, new object[] { types[0] });
            Assert.IsType<Pointer>(item);
            Assert.False((bool)editorType.GetMethod("CanSelectMultipleInstances", flags).Invoke(editor, null));
        }
    }
}
