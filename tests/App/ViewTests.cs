using System.Linq;
using MelsaTor;
using PhysicsTestbed;
using Xunit;

namespace Tests
{
    [Collection("App")]
    public class ViewTests
    {
        public ViewTests() { App.Reset(); }

        [Fact]
        public void StrokeDrawnAtTwoIndicesIsInterpolatedBetween()
        {
            Stroke stroke = App.DrawClosed(App.Square(0, 0, 100));
            App.Grid.SelectIndex(new Vector2(10, 0));
            App.DrawClosed(App.Square(0, 0, 200));
            App.Grid.SelectIndex(new Vector2(5, 0));
            Assert.False(App.Instance(stroke).primary);
            double width = App.Instance(stroke).poly.contours[0].FindBoundingBox().Side.X;
            Assert.InRange(width, 110, 190);
        }
    }
}
