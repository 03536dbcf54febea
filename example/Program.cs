/*
 * Builds a 400 x 400 interleaved red, green, blue frame holding a 32 x 32 grid of green dots. It
 * then runs the analyser's saturation, imaging-area, screen-mapping and combined analyses on that
 * frame and prints each status and output. All the calls share one analyzer, and their order
 * matters: ControlImagingArea takes the value that AnalyzeSaturability returns,
 * ScreenMapSaturabilityPercentage takes its percentage, and the combined call then overwrites both
 * the percentage and the area.
 */
using System;
using System.Drawing;

using Nova.Correct.LEDMatch;

namespace Nova.Correct.Saturability.Example
{
    public static class Program
    {
        public static void Main()
        {
            //400 x 400 image: a 32 x 32 LED cabinet, 2 x 2 px green dots every 11 px, from (24, 24)
            int nImageWidth = 400;
            int nImageHeight = 400;
            int mLED = 32;
            int nLED = 32;
            // Three ushorts per pixel, 480000 in all, zero-filled, so every pixel outside the dots
            // stays black in all three channels.
            ushort[] imageDataBuffer = new ushort[nImageWidth * nImageHeight * 3];
            // The grid spans 32 * 11 = 352 px each way, so with the offset of 24 it reaches 375,
            // the corner given below. Each LED lights 2 x 2 px, which makes 4096 lit px in all.
            for (int row = 0; row < mLED * 11; row++)
            {
                for (int col = 0; col < nLED * 11; col++)
                {
                    if (row % 11 < 2 && col % 11 < 2)
                    {
                        // Only the green offset of each pixel is written. The dot at row 0, column
                        // 0 lands at (24 * 400 + 24) * 3 + 1 = 28873.
                        imageDataBuffer[((24 + row) * nImageWidth + 24 + col) * 3 + (int)LEDColorType.Green] = 180;
                    }
                }
            }
            //top-left, top-right, bottom-right, bottom-left
            Point[] targetPoint = { new Point(24, 24), new Point(375, 24), new Point(375, 375), new Point(24, 375) };

            SaturabilityAndImagingArea analyzer = new SaturabilityAndImagingArea();
            int saturabilityValue;
            int saturabilityPercentage;
            int imagingArea;
            SaturabilityAndImagingArea.HintType hint;

            SaturabilityAndImagingArea.ASType asStatus = analyzer.AnalyzeSaturability(
                nImageWidth, nImageHeight, mLED, nLED, 2, LEDColorType.Green, imageDataBuffer, targetPoint, 255,
                out saturabilityValue, out saturabilityPercentage);
            Console.WriteLine("AnalyzeSaturability: " + asStatus + ", value " + saturabilityValue + ", percentage " + saturabilityPercentage);

            // Passes in the value just measured, so this call has a meaningful input only after
            // AnalyzeSaturability has run.
            SaturabilityAndImagingArea.CIAType ciaStatus = analyzer.ControlImagingArea(
                nImageWidth, nImageHeight, mLED, nLED, LEDColorType.Green, imageDataBuffer, targetPoint,
                saturabilityValue, 0.5, 255, out imagingArea);
            Console.WriteLine("ControlImagingArea: " + ciaStatus + ", area " + imagingArea);

            float screenPercentage = analyzer.ScreenMapSaturabilityPercentage(saturabilityPercentage, LEDColorType.Green);
            Console.WriteLine("ScreenMapSaturabilityPercentage: " + screenPercentage);

            SaturabilityAndImagingArea.ASCIAType asciaStatus = analyzer.AnalyzeSaturabilityAndControlImagingArea(
                nImageWidth, nImageHeight, mLED, nLED, 2, LEDColorType.Green, LEDColorType.Green, imageDataBuffer,
                targetPoint, 0.5, 255, out saturabilityPercentage, out imagingArea, out hint);
            Console.WriteLine("AnalyzeSaturabilityAndControlImagingArea: " + asciaStatus + ", percentage " + saturabilityPercentage
                + ", area " + imagingArea + ", hint " + hint);
        }
    }
}
