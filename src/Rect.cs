namespace NovaCLB.Common
{
    /// <summary>
    /// Box in image coordinates. right and bottom are inclusive.
    /// </summary>
    public struct Rect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
