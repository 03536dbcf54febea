namespace Nova.Correct.LEDMatch
{
    /// <summary>
    /// Colour channel of an LED. Red, Green and Blue are the offsets of the channels in an
    /// interleaved red, green, blue buffer.
    /// </summary>
    public enum LEDColorType
    {
        Red = 0,
        Green = 1,
        Blue = 2,
        UNKNOWN = 3,
    }
}
