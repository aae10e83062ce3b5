/*
 * Tests RotatorCompass as a control placed on a form. Drawing is checked by sampling pixels at
 * compass angles and radii of a 150 by 150 image. Target events are checked by recording each
 * raised event's number, angle and pointer letter while pointer angles are set.
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using ClassRotator;
    using Xunit;

    public class RotatorCompassTests
    {
        static RotatorCompass OnForm(List<string> hits)
        {
            // Targets sit at 90, 180 and 270 with a span of 5, so a pointer within 5 degrees of
            // one raises that target's event.
            RotatorCompass compass = new RotatorCompass { TargetPointer1Angle = 90, TargetPointer2Angle = 180, TargetObjectAngle = 270, SetSpan = 5 };
            new Form().Controls.Add(compass);
            // Each hit is recorded as event number, pointer angle and pointer letter: D for the
            // search pointer and O for the offset pointer.
            compass.TargetEvent1 += (angle, pointer) => hits.Add("1 " + angle + " " + pointer);
            compass.TargetEvent2 += (angle, pointer) => hits.Add("2 " + angle + " " + pointer);
            compass.TargetEvent3 += (angle, pointer) => hits.Add("3 " + angle + " " + pointer);
            return compass;
        }

        /// <summary>True when a pixel near the compass point at angle (clockwise from north) and radius has the colour.</summary>
        static bool Shows(Bitmap bmp, double angle, double radius, Color colour)
        {
            double rad = angle * Math.PI / 180;
            // The centre is (75, 75) and y grows downward, so angle 90 at radius 40 gives (115,
            // 75).
            int cx = (int)Math.Round(75 + radius * Math.Sin(rad)), cy = (int)Math.Round(75 - radius * Math.Cos(rad));
            for (int x = cx - 3; x <= cx + 3; x++)
            {
                for (int y = cy - 3; y <= cy + 3; y++)
                {
                    Color p = bmp.GetPixel(x, y);
                    // Searches a 7 by 7 square and accepts a summed channel difference under 60,
                    // so no pixel has to match exactly.
                    if (Math.Abs(p.R - colour.R) + Math.Abs(p.G - colour.G) + Math.Abs(p.B - colour.B) < 60)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DrawsTicksAndPointersAtTheirAnglesOnlyWhenPaintIsAllowed(bool allowPaint)
        {
            RotatorCompass compass = new RotatorCompass { Size = new Size(150, 150), AllowTickDraw = true, AllowControlPaint = allowPaint, TargetPointer1Angle = 30, TargetPointer2Angle = 120, TargetObjectAngle = 200, SearchPointerAngle = 300, UseOffsetSearchPointer = true, OffsetSearchPointerAngle = 250 };
            new Form().Controls.Add(compass);
            using (Bitmap bmp = new Bitmap(150, 150))
            {
                compass.DrawToBitmap(bmp, new Rectangle(0, 0, 150, 150));
                // Ticks at 45° and each pointer at its own angle show only when painting is
                // allowed. The target object is sampled further out, at radius 56.
                Assert.Equal(allowPaint, Shows(bmp, 45, 40, compass.TickColor));
                Assert.Equal(allowPaint, Shows(bmp, 30, 40, compass.TargetPointer1Color));
                Assert.Equal(allowPaint, Shows(bmp, 120, 40, compass.TargetPointer2Color));
                Assert.Equal(allowPaint, Shows(bmp, 200, 56, compass.TargetObjectColor));
                Assert.Equal(allowPaint, Shows(bmp, 300, 40, compass.SearchPointerColor));
                Assert.Equal(allowPaint, Shows(bmp, 250, 40, compass.OffsetSearchPointerColor));
                // No pointer lies at 75°, so this checks that Shows finds no match away from the
                // set angles.
                Assert.False(Shows(bmp, 75, 40, compass.TargetPointer1Color));
                // A background image is present whether or not painting is allowed.
                Assert.NotNull(compass.BackgroundImage);
            }
        }

        [Fact]
        public void TickAngleReadsBackAsSetSoRewritingItKeepsTheTicksTurned()
        {
            RotatorCompass compass = new RotatorCompass { Size = new Size(150, 150), AllowTickDraw = true, CompassTickAngle = 10 };
            new Form().Controls.Add(compass);
            // Writing the read value back must not add a further turn: with 10 set, a tick shows
            // at 35° and none at 10° at radius 50.
            compass.CompassTickAngle = compass.CompassTickAngle;
            using (Bitmap bmp = new Bitmap(150, 150))
            {
                compass.DrawToBitmap(bmp, new Rectangle(0, 0, 150, 150));
                Assert.Equal(10f, compass.CompassTickAngle);
                Assert.True(Shows(bmp, 35, 50, compass.TickColor));
                Assert.False(Shows(bmp, 10, 50, compass.TickColor));
            }
        }

        [Fact]
        public void SearchPointerWithinSpanRaisesThatTargetsEventWithD()
        {
            List<string> hits = new List<string>();
            RotatorCompass compass = OnForm(hits);
            // 84 is 6 from 90 and raises nothing, while 185 and 265 are exactly 5 away and do
            // raise, so the span edge counts as within.
            foreach (float angle in new float[] { 84, 87, 100, 185, 265, 300 })
            {
                compass.SearchPointerAngle = angle;
            }
            // Moving a target raises nothing. With target 1 at 2, a search pointer at 358 is 4
            // away across north and raises.
            compass.TargetPointer1Angle = 2;
            compass.SearchPointerAngle = 358;
            Assert.Equal(new[] { "1 87 D", "2 185 D", "3 265 D", "1 358 D" }, hits);
        }

        [Fact]
        public void WithoutInbetweenEventsOnlyTheSpanEdgesRaise()
        {
            List<string> hits = new List<string>();
            RotatorCompass compass = OnForm(hits);
            compass.AllowInbetweenTargetEvents = false;
            // Without in-between events, only exact span edges raise: 85 and 95 for 90, and 175
            // for 180. 87, 90 and 178 raise nothing.
            foreach (float angle in new float[] { 85, 87, 90, 95, 178, 175 })
            {
                compass.SearchPointerAngle = angle;
            }
            Assert.Equal(new[] { "1 85 D", "1 95 D", "2 175 D" }, hits);
        }

        [Fact]
        public void SearchPointerRaisesNothingWhileOffsetOrBothPointersAreUsed()
        {
            List<string> hits = new List<string>();
            RotatorCompass compass = OnForm(hits);
            compass.UseOffsetSearchPointer = true;
            // In both cases a search pointer that lands on a target raises nothing.
            compass.SearchPointerAngle = 90;
            compass.UseOffsetSearchPointer = false;
            compass.UsingBothPointers = true;
            compass.SearchPointerAngle = 180;
            Assert.Empty(hits);
        }

        [Fact]
        public void OffsetPointerRaisesAroundEachTargetLessOffsetWithO()
        {
            List<string> hits = new List<string>();
            RotatorCompass compass = OnForm(hits);
            compass.OffsetUsed = 10;
            // Set while the offset pointer is unused, 80 raises nothing. The first 80 in the loop
            // raises, because 90 less 10 is 80.
            compass.OffsetSearchPointerAngle = 80;
            compass.UseOffsetSearchPointer = true;
            foreach (float angle in new float[] { 80, 90, 174, 264 })
            {
                compass.OffsetSearchPointerAngle = angle;
            }
            // With an offset of 95, target 90 less 95 wraps to 355, one degree from 356.
            compass.OffsetUsed = 95;
            compass.OffsetSearchPointerAngle = 356;
            Assert.Equal(new[] { "1 80 O", "2 174 O", "3 264 O", "1 356 O" }, hits);
        }
    }
}
