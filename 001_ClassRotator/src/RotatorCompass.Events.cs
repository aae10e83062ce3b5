/*
 * Declares the compass's three hit events, raised by the pointer angle setters with the angle and
 * "D" (default) or "O" (offset).
 */
namespace ClassRotator
{
    public delegate void TargetPointer1Hit(float angle, string pointer);

    public delegate void TargetPointer2Hit(float angle, string pointer);

    public delegate void TargetHit(float angle, string pointer);

    public partial class RotatorCompass
    {
        public event TargetPointer1Hit TargetEvent1;

        public event TargetPointer2Hit TargetEvent2;

        /// <summary>
        /// Fires for the target object angle.
        /// </summary>
        public event TargetHit TargetEvent3;
    }
}
