/*
 * Builds a WinForms window that holds a RotatorCompass, a track bar, a check box and a label, then
 * runs it. The check box's state is read on every track bar change, so it chooses which pointer
 * angle receives the value. It also sets UseOffsetSearchPointer on the compass. All three target
 * events share one handler that writes the same text to the label and the console.
 */
namespace RotatorCompassExample
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ClassRotator;

    /// <summary>
    /// Hosts one RotatorCompass: the track bar moves the search pointer, or the offset pointer
    /// while the check box is ticked, and every target event is printed and shown.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // No Location is set, so the compass sits at the form's top-left corner, above the
            // track bar at y 160.
            RotatorCompass compass = new RotatorCompass { AllowTickDraw = true, TargetPointer1Angle = 60, TargetPointer2Angle = 150, TargetObjectAngle = 250, SetSpan = 3, OffsetUsed = 20 };
            // The range 0 to 359 gives whole-degree angles, and a tick frequency of 45 draws eight
            // marks.
            TrackBar trackBar = new TrackBar { Minimum = 0, Maximum = 359, TickFrequency = 45, Location = new Point(0, 160), Width = 300 };
            CheckBox offset = new CheckBox { Text = "Offset search pointer (offset 20)", Location = new Point(0, 210), Width = 300 };
            Label lastHit = new Label { Text = "No target hit yet", Location = new Point(0, 240), Width = 300 };
            Form form = new Form { Text = "RotatorCompass example", ClientSize = new Size(300, 270) };
            form.Controls.AddRange(new Control[] { compass, trackBar, offset, lastHit });

            trackBar.ValueChanged += (s, e) =>
            {
                // The pointer that is not selected keeps its last angle.
                if (offset.Checked)
                {
                    compass.OffsetSearchPointerAngle = trackBar.Value;
                }
                else
                {
                    compass.SearchPointerAngle = trackBar.Value;
                }
            };
            // Toggling only switches the mode and does not re-send the track bar value, so the
            // newly selected pointer moves on the next slide.
            offset.CheckedChanged += (s, e) => compass.UseOffsetSearchPointer = offset.Checked;

            Action<string, float, string> show = (name, angle, pointer) =>
            {
                // For example, an event with angle 150 prints "TargetEvent2 at 150 " followed by
                // the pointer string.
                lastHit.Text = name + " at " + angle + " " + pointer;
                Console.WriteLine(lastHit.Text);
            };
            compass.TargetEvent1 += (angle, pointer) => show("TargetEvent1", angle, pointer);
            compass.TargetEvent2 += (angle, pointer) => show("TargetEvent2", angle, pointer);
            compass.TargetEvent3 += (angle, pointer) => show("TargetEvent3", angle, pointer);

            // Blocks until the form is closed.
            Application.Run(form);
        }
    }
}
