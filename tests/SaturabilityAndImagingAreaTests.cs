/*
 * Exercises SaturabilityAndImagingArea with xUnit on synthetic frames: Frame lays out an LED grid
 * of square dots in an interleaved colour buffer or a grey buffer, and Box gives the four corners
 * the analyser takes. The expected values pin down the percentage maps, the saturation and
 * imaging-area measures with their status codes and hints, and the step choices of the two
 * automatic regulation methods. The regulation tests call one analyzer several times with a single
 * history array, so each call sees the entries and the startID that the previous call left behind.
 */
using System.Drawing;

using Nova.Correct.LEDMatch;
using Xunit;
using static Nova.Correct.Saturability.SaturabilityAndImagingArea;

namespace Nova.Correct.Saturability.Tests
{
    public class SaturabilityAndImagingAreaTests
    {
        /// <summary>
        /// xUnit builds a new test-class instance for each test, so settings such as the red
        /// cabinet bounds, or the startID left by the regulation tests, never reach another test.
        /// </summary>
        private readonly SaturabilityAndImagingArea analyzer = new SaturabilityAndImagingArea();

        /// <summary>
        /// size x size image, black but for a rows x cols LED grid from (0, 0): one dot x dot px dot
        /// every pitch px. One level per channel: three give an interleaved red, green, blue buffer,
        /// one a grey buffer.
        /// </summary>
        private static ushort[] Frame(int size, int rows, int cols, int pitch, int dot, params ushort[] levels)
        {
            // One ushort per channel per pixel, zero-filled. rows * pitch and cols * pitch must
            // not exceed size, or the writes spill into the next row or run past the buffer.
            ushort[] buffer = new ushort[size * size * levels.Length];
            for (int y = 0; y < rows * pitch; y++)
            {
                for (int x = 0; x < cols * pitch; x++)
                {
                    // A pixel is lit when it lies in the first dot rows and columns of its pitch
                    // cell, so each LED gives dot * dot px: Frame(128, 32, 32, 4, 2, ...) lights 4
                    // px per LED, 4096 px across the 128 px grid.
                    if (y % pitch < dot && x % pitch < dot)
                    {
                        for (int c = 0; c < levels.Length; c++)
                        {
                            // Channel c of pixel (x, y) sits at (y * size + x) * channels + c.
                            // With three levels the order is red, green, blue, which matches the
                            // LEDColorType offsets.
                            buffer[(y * size + x) * levels.Length + c] = levels[c];
                        }
                    }
                }
            }
            return buffer;
        }

        /// <summary>
        /// Corners of the box from (0, 0), width x height px: top-left, top-right, bottom-right, bottom-left.
        /// </summary>
        private static Point[] Box(int width, int height)
        {
            // The corners are inclusive, hence width - 1: Box(128, 128) has (127, 127) as its
            // bottom-right, and Box(33, 33) spans the 33 px used by the small-box cases.
            return new[] { new Point(0, 0), new Point(width - 1, 0), new Point(width - 1, height - 1), new Point(0, height - 1) };
        }

        /// <summary>
        /// Each colour has its own map: red takes 10 and 30 to 30 and 80, green does the same for
        /// 25 and 75, and blue for 15 and 45. UNKNOWN passes through unchanged, and inputs of -10
        /// and 600 end at 0 and 1000.
        /// </summary>
        [Theory]
        [InlineData(LEDColorType.Red, 10f, 30f)]
        [InlineData(LEDColorType.Red, 30f, 80f)]
        [InlineData(LEDColorType.Green, 25f, 30f)]
        [InlineData(LEDColorType.Green, 75f, 80f)]
        [InlineData(LEDColorType.Blue, 15f, 30f)]
        [InlineData(LEDColorType.Blue, 45f, 80f)]
        [InlineData(LEDColorType.UNKNOWN, 45f, 45f)]
        [InlineData(LEDColorType.Red, -10f, 0f)]
        [InlineData(LEDColorType.Red, 600f, 1000f)]
        public void ScreenMapMapsThroughTheColoursTableAndClamps(LEDColorType color, float percentage, float expected)
        {
            Assert.Equal(expected, analyzer.ScreenMapSaturabilityPercentage(percentage, color), 3);
        }

        [Fact]
        public void CabinetMapUsesTheCabinetTableOfTheColour()
        {
            // Only the red cabinet bounds are set here; green is still expected to give back 60
            // for 60 afterwards.
            analyzer.RedCabinetMapSPMin = 40f;
            analyzer.RedCabinetMapSPMax = 80f;

            Assert.Equal(30f, analyzer.CabinetMapSaturabilityPercentage(20f, LEDColorType.Red), 3);
            Assert.Equal(80f, analyzer.CabinetMapSaturabilityPercentage(60f, LEDColorType.Red), 3);
            Assert.Equal(60f, analyzer.CabinetMapSaturabilityPercentage(60f, LEDColorType.Green), 3);
        }

        [Fact]
        public void AnalyzeSaturabilityAveragesTheBrightestPixelsOfTheColour()
        {
            // 4096 red pixels at 200; multiple 2 averages the brightest 2048 of them.
            ushort[] frame = Frame(128, 32, 32, 4, 2, 200, 90, 0);
            int value, percentage;

            // The value is the level of the lit red pixels, 200; the green level of 90 does not
            // show in the red result.
            Assert.Equal(ASType.AS_SUCCESS, analyzer.AnalyzeSaturability(128, 128, 32, 32, 2, LEDColorType.Red, frame, Box(128, 128), 255, out value, out percentage));
            Assert.Equal(200, value);
            Assert.Equal(68, percentage);       // 70 * 200 / (0.8 * 255)

            // A level of 3000 is above the 255 passed as the last argument. The value is reported
            // unchanged, while the percentage is 1000.
            frame = Frame(128, 32, 32, 4, 2, 3000, 0, 0);
            Assert.Equal(ASType.AS_SUCCESS, analyzer.AnalyzeSaturability(128, 128, 32, 32, 2, LEDColorType.Red, frame, Box(128, 128), 255, out value, out percentage));
            Assert.Equal(3000, value);
            Assert.Equal(1000, percentage);

            // (33 - 1) * (33 - 1) = 1024 points is not more than mLED*nLED.
            Assert.Equal(ASType.AS_OTHERS, analyzer.AnalyzeSaturability(128, 128, 32, 32, 2, LEDColorType.Red, frame, Box(33, 33), 255, out value, out percentage));
            // 39 * 39 = 1521 points is fewer than the brightest 2048 that multiple 2 averages.
            Assert.Equal(ASType.AS_OTHERS, analyzer.AnalyzeSaturability(128, 128, 32, 32, 2, LEDColorType.Red, frame, Box(40, 40), 255, out value, out percentage));
        }

        /// <summary>
        /// Rows in order: an UNKNOWN colour is rejected as invalid, a 33 px box gives OTHERS, and a
        /// saturation value of 50 against red dots at 200 gives LOW. Green at 255 beside red at 255
        /// gives HIGH, and the last two rows succeed. Every non-success row expects an area of 0.
        /// </summary>
        [Theory]
        [InlineData(LEDColorType.UNKNOWN, 128, 200, 0, 200, CIAType.CIA_INVALID_PARAS, 0)]
        [InlineData(LEDColorType.Red, 33, 200, 0, 200, CIAType.CIA_OTHERS, 0)]
        [InlineData(LEDColorType.Red, 128, 200, 0, 50, CIAType.CIA_LOW, 0)]
        [InlineData(LEDColorType.Red, 128, 255, 255, 255, CIAType.CIA_HIGH, 0)]
        [InlineData(LEDColorType.Red, 128, 255, 0, 255, CIAType.CIA_SUCCESS, 0)]    // clipped: counted on dark green
        [InlineData(LEDColorType.Red, 128, 200, 0, 200, CIAType.CIA_SUCCESS, 4)]
        public void ControlImagingAreaJudgesTheSaturationAndCountsTheLitArea(LEDColorType color, int box, ushort red, ushort green, int saturabilityValue, CIAType expected, int expectedArea)
        {
            // A 128 px frame with 32 x 32 LEDs at pitch 4 and 2 x 2 dots; only the red and green
            // levels vary, and blue stays 0.
            ushort[] frame = Frame(128, 32, 32, 4, 2, red, green, 0);
            int area;

            // 0.5 and 255 stay fixed across rows, so only the colour, box, levels and saturation
            // value decide the outcome.
            Assert.Equal(expected, analyzer.ControlImagingArea(128, 128, 32, 32, color, frame, Box(box, box), saturabilityValue, 0.5, 255, out area));
            Assert.Equal(expectedArea, area);
        }

        [Fact]
        public void AnalyzeCameraProportionScalesTheLedShareOfTheCamera()
        {
            int widthMin, heightMin;

            // A 2000 x 1500 camera and two pairs of sizes; the expected 400 x 300 keeps the
            // camera's 4 : 3 shape.
            analyzer.AnalyzeCameraProportion(2000, 1500, 120, 160, 480, 640, out widthMin, out heightMin);

            Assert.Equal(400, widthMin);
            Assert.Equal(300, heightMin);
        }

        /// <summary>
        /// Red is the analysed colour, so the percentage follows the red level of the first buffer:
        /// it is 48 in all three success rows, whatever the current colour. The area of 113 for a
        /// green or blue current colour is the same value that BlockImagingAreaFollowsTheBands
        /// expects for 8 px dots at pitch 11. With red current, the area is 0 and comes with the
        /// enlarge hint. Red at 255 is HIGH when red is current and LOW when green is.
        /// </summary>
        [Theory]
        [InlineData(LEDColorType.Red, 110, 100, ASCIAType.ASCIA_SUCCESS, 48, 0, HintType.Camera_EnlargeImagingArea)]
        [InlineData(LEDColorType.Green, 110, 100, ASCIAType.ASCIA_SUCCESS, 48, 113, HintType.ImageArea_Normal)]
        [InlineData(LEDColorType.Blue, 110, 100, ASCIAType.ASCIA_SUCCESS, 48, 113, HintType.ImageArea_Normal)]
        [InlineData(LEDColorType.Red, 255, 0, ASCIAType.ASCIA_HIGH, 138, 0, HintType.ImageArea_Normal)]
        [InlineData(LEDColorType.Green, 255, 0, ASCIAType.ASCIA_LOW, 138, 0, HintType.ImageArea_Normal)]
        public void CombinedAnalysisMeasuresTheAreaOnTheSecondBuffer(LEDColorType current, ushort red, ushort green, ASCIAType expected, int expectedPercentage, int expectedArea, HintType expectedHint)
        {
            // Percentages 70 * value / 160: red 110 -> 48, 255 -> 138 (255 + 62 for its clipped pixels), green 100 -> 43.
            ushort[] frame = Frame(352, 32, 32, 11, 2, red, green, 0);
            // Only green is lit in the second buffer, in larger dots.
            ushort[] frame2 = Frame(352, 32, 32, 11, 8, 0, 100, 0);
            int percentage, area;
            HintType hint;

            Assert.Equal(expected, analyzer.AnalyzeSaturabilityAndControlImagingArea(352, 352, 32, 32, 2, current, LEDColorType.Red, frame, frame2, Box(352, 352), 0.5, 200, out percentage, out area, out hint));
            Assert.Equal(expectedPercentage, percentage);
            Assert.Equal(expectedArea, area);
            Assert.Equal(expectedHint, hint);
        }

        /// <summary>
        /// The single-buffer overload, with separate current and analysed colours. Each expected
        /// percentage matches the analysed channel's level: green 100 gives 43, red 255 gives 138
        /// (HIGH), blue 20 gives 8 (LOW), and green 10 gives 4 (LOW). Only the green-10 row expects
        /// an area of 0.
        /// </summary>
        [Theory]
        [InlineData(LEDColorType.Red, LEDColorType.Green, 255, 100, 0, ASCIAType.ASCIA_SUCCESS, 43, 4)]
        [InlineData(LEDColorType.Red, LEDColorType.Red, 255, 100, 0, ASCIAType.ASCIA_HIGH, 138, 4)]
        [InlineData(LEDColorType.Red, LEDColorType.Blue, 0, 100, 20, ASCIAType.ASCIA_LOW, 8, 4)]
        [InlineData(LEDColorType.Green, LEDColorType.Green, 0, 10, 0, ASCIAType.ASCIA_LOW, 4, 0)]
        public void CombinedAnalysisWalksToAColourInRange(LEDColorType current, LEDColorType analyze, ushort red, ushort green, ushort blue, ASCIAType expected, int expectedPercentage, int expectedArea)
        {
            ushort[] frame = Frame(352, 32, 32, 11, 2, red, green, blue);
            int percentage, area;
            HintType hint;

            Assert.Equal(expected, analyzer.AnalyzeSaturabilityAndControlImagingArea(352, 352, 32, 32, 2, current, analyze, frame, Box(352, 352), 0.5, 200, out percentage, out area, out hint));
            Assert.Equal(expectedPercentage, percentage);
            Assert.Equal(expectedArea, area);
        }

        /// <summary>
        /// The grey variant: level 100 succeeds with 49 and area 8, level 20 is LOW with 9, and
        /// level 220 is HIGH with 1000. The area is 0 whenever the status is not success.
        /// </summary>
        [Theory]
        [InlineData(100, ASCIAType.ASCIA_SUCCESS, 49, 8)]
        [InlineData(20, ASCIAType.ASCIA_LOW, 9, 0)]
        [InlineData(220, ASCIAType.ASCIA_HIGH, 1000, 0)]
        public void GreyCombinedAnalysisKeepsTheTenToTwoHundredWindow(ushort level, ASCIAType expected, int expectedPercentage, int expectedArea)
        {
            // A single level gives a grey buffer of one ushort per pixel, 352 * 352 in all.
            ushort[] frame = Frame(352, 32, 32, 11, 2, level);
            int percentage, area;
            HintType hint;

            Assert.Equal(expected, analyzer.AnalyzeSaturabilityAndControlImagingArea2(352, 352, 32, 32, 2, LEDColorType.Green, LEDColorType.Green, frame, Box(352, 352), 0.5, 255, out percentage, out area, out hint));
            Assert.Equal(expectedPercentage, percentage);
            Assert.Equal(expectedArea, area);
        }

        /// <summary>
        /// Every rejection path here comes back as a status or false rather than an exception. An
        /// UNKNOWN current or analysed colour gives UNKNOWCOLOR in either combined overload, and a
        /// 33 px box gives FALSE in both combined variants. ControlImagingArea2 returns false on an
        /// unknown colour or a small box, the grey overload included.
        /// </summary>
        [Fact]
        public void AnalysesRejectUnknownColoursAndSmallBoxes()
        {
            ushort[] frame = Frame(352, 32, 32, 11, 2, 100, 100, 100);
            int percentage, area;
            HintType hint;

            Assert.Equal(ASCIAType.ASCIA_UNKNOWCOLOR, analyzer.AnalyzeSaturabilityAndControlImagingArea(352, 352, 32, 32, 2, LEDColorType.UNKNOWN, LEDColorType.Red, frame, frame, Box(352, 352), 0.5, 200, out percentage, out area, out hint));
            Assert.Equal(ASCIAType.ASCIA_UNKNOWCOLOR, analyzer.AnalyzeSaturabilityAndControlImagingArea(352, 352, 32, 32, 2, LEDColorType.Red, LEDColorType.UNKNOWN, frame, frame, Box(352, 352), 0.5, 200, out percentage, out area, out hint));
            Assert.Equal(ASCIAType.ASCIA_UNKNOWCOLOR, analyzer.AnalyzeSaturabilityAndControlImagingArea(352, 352, 32, 32, 2, LEDColorType.Red, LEDColorType.UNKNOWN, frame, Box(352, 352), 0.5, 200, out percentage, out area, out hint));
            // The colours are valid here, so the 33 px box alone decides the FALSE result.
            Assert.Equal(ASCIAType.ASCIA_FALSE, analyzer.AnalyzeSaturabilityAndControlImagingArea(352, 352, 32, 32, 2, LEDColorType.Red, LEDColorType.Red, frame, Box(33, 33), 0.5, 200, out percentage, out area, out hint));
            Assert.Equal(ASCIAType.ASCIA_FALSE, analyzer.AnalyzeSaturabilityAndControlImagingArea2(352, 352, 32, 32, 2, LEDColorType.Red, LEDColorType.Red, frame, Box(33, 33), 0.5, 200, out percentage, out area, out hint));
            Assert.False(analyzer.ControlImagingArea2(352, 352, 32, 32, LEDColorType.UNKNOWN, frame, Box(352, 352), 200, 0.5, 200, out area, out hint));
            Assert.False(analyzer.ControlImagingArea2(352, 352, 32, 32, LEDColorType.Red, frame, Box(33, 33), 200, 0.5, 200, out area, out hint));
            Assert.False(analyzer.ControlImagingArea2(352, 352, 32, 32, frame, Box(33, 33), 200, 0.5, 200, out area, out hint));
        }

        [Fact]
        public void BlockSaturationScoresThePeakPlusTheClippedPixels()
        {
            // 8 x 8 blocks of 16 dots, 64 px each.
            ushort[] frame = Frame(128, 32, 32, 4, 2, 255, 100, 0);
            int value, percentage;

            Assert.True(analyzer.AnalyzeSaturability2(128, 128, 32, 32, 2, LEDColorType.Red, frame, Box(128, 128), 200, out value, out percentage));
            Assert.Equal(317, value);           // 255 + 1000 * 64 / 1024
            Assert.Equal(138, percentage);      // 70 * 317 / 160
            // Green at 100 gets no added term and its value equals the level, unlike red at 255,
            // which gains 62 from its 64 clipped pixels per block.
            Assert.True(analyzer.AnalyzeSaturability2(128, 128, 32, 32, 2, LEDColorType.Green, frame, Box(128, 128), 200, out value, out percentage));
            Assert.Equal(100, value);
            Assert.Equal(43, percentage);
            Assert.False(analyzer.AnalyzeSaturability2(128, 128, 32, 32, 2, LEDColorType.Red, frame, Box(33, 33), 200, out value, out percentage));

            ushort[] grey = Frame(128, 32, 32, 4, 2, 220);
            Assert.True(analyzer.AnalyzeSaturability2(128, 128, 32, 32, 2, grey, Box(128, 128), 255, out value, out percentage));
            Assert.Equal(4220, value);          // 220 + 1000 * 64 / 16
            Assert.Equal(1000, percentage);
            Assert.False(analyzer.AnalyzeSaturability2(128, 128, 32, 32, 2, grey, Box(33, 33), 255, out value, out percentage));
        }

        /// <summary>
        /// Rows in order: at pitch 16, dots of 4, 10 and 13 give areas 16, 99 and 168 with the
        /// enlarge, normal and shrink hints. At pitch 11, dots of 8 give 113 as normal and dots of
        /// 9 give 170 with the LED-interlace hint. 2 px dots at pitch 4 give 1000 with the
        /// camera-proportion hint.
        /// </summary>
        [Theory]
        [InlineData(512, 16, 4, 16, HintType.Camera_EnlargeImagingArea)]
        [InlineData(512, 16, 10, 99, HintType.ImageArea_Normal)]
        [InlineData(512, 16, 13, 168, HintType.Camera_ShrinkImagingArea)]
        [InlineData(352, 11, 8, 113, HintType.ImageArea_Normal)]
        [InlineData(352, 11, 9, 170, HintType.Camera_AdjustLEDinterlace)]
        [InlineData(200, 4, 2, 1000, HintType.Camera_AdjustCameraProportion)]
        public void BlockImagingAreaFollowsTheBands(int size, int pitch, int dot, int expectedArea, HintType expectedHint)
        {
            // W_Use is 153 at pitch 16, 72 at pitch 11 and 9 at pitch 4; the bright count is dot * dot.
            ushort[] frame = Frame(size, 32, 32, pitch, dot, 200, 0, 0);
            int area;
            HintType hint;

            // The box covers exactly the 32 * pitch px of the grid, while the frame may be larger,
            // for example 128 px of grid inside the 200 px frame.
            Assert.True(analyzer.ControlImagingArea2(size, size, 32, 32, LEDColorType.Red, frame, Box(32 * pitch, 32 * pitch), 200, 0.5, 255, out area, out hint));
            Assert.Equal(expectedArea, area);
            Assert.Equal(expectedHint, hint);
        }

        /// <summary>
        /// The grey block variant takes the module shape from rows and cols: 32 x 32 and 16 x 16
        /// modules both expect 116 for 8 px dots at pitch 12, and 192 x 8 is the multi-screen row.
        /// </summary>
        [Theory]
        [InlineData(384, 32, 32, 12, 4, 32, HintType.Camera_EnlargeImagingArea)]
        [InlineData(384, 32, 32, 12, 8, 116, HintType.ImageArea_Normal)]
        [InlineData(384, 32, 32, 12, 10, 178, HintType.Camera_ShrinkImagingArea)]
        [InlineData(352, 32, 32, 11, 9, 170, HintType.Camera_AdjustLEDinterlace)]
        [InlineData(200, 32, 32, 4, 2, 1000, HintType.Camera_AdjustCameraProportion)]
        [InlineData(1344, 192, 8, 7, 5, 79, HintType.ImageArea_Normal)]     // multi-screen module
        [InlineData(192, 16, 16, 12, 8, 116, HintType.ImageArea_Normal)]    // four blocks, all counted
        public void GreyBlockImagingAreaFollowsTheModulesBands(int size, int rows, int cols, int pitch, int dot, int expectedArea, HintType expectedHint)
        {
            // Single screen: W_Use is 86 at pitch 12 (either module size), 72 at pitch 11, 9 at pitch 4; the multi-screen case has W_Use 49.
            ushort[] frame = Frame(size, rows, cols, pitch, dot, 200);
            int area;
            HintType hint;

            // The box width comes from the columns and its height from the rows, so the 192 x 8
            // module gives a 56 x 1344 box inside a 1344 px frame.
            Assert.True(analyzer.ControlImagingArea2(size, size, rows, cols, frame, Box(cols * pitch, rows * pitch), 200, 0.5, 255, out area, out hint));
            Assert.Equal(expectedArea, area);
            Assert.Equal(expectedHint, hint);
        }

        [Fact]
        public void RegulationByDistanceStopsWhenThereIsNothingToDo()
        {
            // AutoParameters is a value type: a new array holds zeroed entries with state false,
            // and the fields of history[i] can be set in place.
            AutoParameters move = new AutoParameters();
            AutoParameters[] shortHistory = new AutoParameters[10];
            // A ten-entry history is refused even for an area of 20, which does produce a move in
            // the later tests that use fifteen entries.
            Assert.False(analyzer.AutomaticRegulationIA2(20, ref shortHistory, ref move));

            AutoParameters[] history = new AutoParameters[15];
            // With an empty fifteen-entry history, areas of 50 and 150 ask for no move, and
            // nothing is recorded in the first entry.
            Assert.False(analyzer.AutomaticRegulationIA2(50, ref history, ref move));
            Assert.False(analyzer.AutomaticRegulationIA2(150, ref history, ref move));
            Assert.False(history[0].state);

            // Marks all fifteen entries as used; the call after this loop is expected to return
            // false.
            for (int i = 0; i < history.Length; i++)
            {
                history[i].state = true;
            }
            Assert.False(analyzer.AutomaticRegulationIA2(20, ref history, ref move));
        }

        /// <summary>
        /// The first call at area 20 records that area in entry 0 and moves step3 by 1, to position
        /// 1. In the second call the new position is the last one plus the move: 1 + 2 = 3 for area
        /// 22, and 1 + 1 = 2 for area 30.
        /// </summary>
        [Theory]
        [InlineData(22, 2, 3)]      // area changed by less than 5: the step is doubled
        [InlineData(30, 1, 2)]
        public void RegulationByDistanceGoesOnOutward(double secondArea, int expectedMove, int expectedPosition)
        {
            AutoParameters move = new AutoParameters();
            AutoParameters[] history = new AutoParameters[15];

            Assert.True(analyzer.AutomaticRegulationIA2(20, ref history, ref move));
            Assert.Equal(1, move.step3);
            Assert.Equal(20, history[0].area);
            Assert.Equal(1, history[1].step3);

            move = new AutoParameters();
            Assert.True(analyzer.AutomaticRegulationIA2(secondArea, ref history, ref move));
            Assert.Equal(expectedMove, move.step3);
            // Each call records its area in the entry for the position it was measured at, so the
            // second call writes entry 1.
            Assert.Equal(secondArea, history[1].area);
            Assert.Equal(expectedPosition, history[2].step3);
        }

        [Fact]
        public void RegulationByDistanceTurnsBackAfterEightOutwardSteps()
        {
            AutoParameters move = new AutoParameters();
            AutoParameters[] history = new AutoParameters[15];
            // Entries 0 to 8 hold positions 0 to 8 at a flat area of 10: nine states, eight steps
            // outward.
            for (int i = 0; i <= 8; i++)
            {
                history[i].state = true;
                history[i].step3 = i;
                history[i].area = 10;
            }

            // After eight outward steps at a flat area, the test expects a turn: step3 moves -1,
            // and entry 9 records position -1, not 7.
            Assert.True(analyzer.AutomaticRegulationIA2(10, ref history, ref move));
            Assert.Equal(-1, move.step3);
            Assert.Equal(-1, history[9].step3);

            // The last two steps are one outward, one inward: one more inward.
            move = new AutoParameters();
            Assert.True(analyzer.AutomaticRegulationIA2(10, ref history, ref move));
            Assert.Equal(-1, move.step3);
            Assert.Equal(-2, history[10].step3);
        }

        [Fact]
        public void RegulationByDistanceGoesBackFromTooLargeAnArea()
        {
            AutoParameters move = new AutoParameters();
            AutoParameters[] history = new AutoParameters[15];
            // The first call at 20 leaves step3 1, step2 0 in entry 1.
            analyzer.AutomaticRegulationIA2(20, ref history, ref move);

            move = new AutoParameters();
            Assert.True(analyzer.AutomaticRegulationIA2(150, ref history, ref move));
            Assert.Equal(-1, move.step3);       // from (1, 0) back to the start, then one step2 unit
            Assert.Equal(1, move.step2);
            Assert.Equal(0, history[2].step3);
            Assert.Equal(1, history[2].step2);

            // Still too large after that: one step2 unit back.
            move = new AutoParameters();
            // Entry 3 records step2 back at 0, which returns the position to the start.
            Assert.True(analyzer.AutomaticRegulationIA2(150, ref history, ref move));
            Assert.Equal(-1, move.step2);
            Assert.Equal(0, history[3].step2);

            // Back at the start with no direction left: nothing to move.
            move = new AutoParameters();
            Assert.False(analyzer.AutomaticRegulationIA2(20, ref history, ref move));
        }

        /// <summary>
        /// The first call at 20 moves step2 by -20 to position -1, so one position unit equals 20
        /// move units. Each row then traces as position -1 plus move / 20: -60 gives -4, 40 gives
        /// 1, -20 gives -2, and 60 gives 2.
        /// </summary>
        [Theory]
        [InlineData(21, -60, -4, 0)]    // barely changed: a 3-unit stride
        [InlineData(10, 40, 1, 0)]      // worse: back past the start
        [InlineData(30, -20, -2, 1)]    // better: creep on and restart the segment
        [InlineData(150, 60, 2, 0)]     // overshot: 3 units back
        public void RegulationByStep2MovesFromTheSegmentStart(double secondArea, int expectedMove, int expectedPosition, int expectedStart)
        {
            AutoParameters move = new AutoParameters();
            AutoParameters[] history = new AutoParameters[15];

            Assert.True(analyzer.AutomaticRegulationIA(20, ref history, ref move));
            Assert.Equal(-20, move.step2);
            Assert.Equal(-1, history[1].step2);

            move = new AutoParameters();
            Assert.True(analyzer.AutomaticRegulationIA(secondArea, ref history, ref move));
            Assert.Equal(expectedMove, move.step2);
            Assert.Equal(expectedPosition, history[2].step2);
            // startID lives on the analyzer, not in the history, and only the improving row, area
            // 30, sets it to 1.
            Assert.Equal(expectedStart, analyzer.startID);
        }

        [Fact]
        public void RegulationByStep2JumpsBackAfterMoreThanElevenUnits()
        {
            AutoParameters move = new AutoParameters();
            AutoParameters[] history = new AutoParameters[15];
            // Entry 0 holds the start at area 20, and entry 1 holds a position 12 units out, past
            // eleven.
            history[0].state = true;
            history[0].area = 20;
            history[1].state = true;
            history[1].step2 = -12;

            Assert.True(analyzer.AutomaticRegulationIA(20, ref history, ref move));
            // The jump returns step2 to position 0 in entry 2 with a move of 800, and startID
            // becomes 2, the index of that entry.
            Assert.Equal(800, move.step2);
            Assert.Equal(0, history[2].step2);
            Assert.Equal(2, analyzer.startID);

            // A new segment starts with one unit in the direction of the last two positions.
            move = new AutoParameters();
            Assert.True(analyzer.AutomaticRegulationIA(20, ref history, ref move));
            Assert.Equal(-20, move.step2);
            Assert.Equal(-1, history[3].step2);
        }

        /// <summary>
        /// Differences of 60 from 100 and of 40 from 60 pass, while 40 from 100 does not; 0 against
        /// 0 gives false without throwing.
        /// </summary>
        [Theory]
        [InlineData(100, 40, true)]
        [InlineData(60, 100, true)]     // 40 / 60
        [InlineData(100, 60, false)]
        [InlineData(0, 0, false)]
        public void ContrastComparesAgainstTheFirstPercentage(int first, int second, bool expected)
        {
            Assert.Equal(expected, analyzer.ContrastSaturabilityPercentage(first, second));
        }

        /// <summary>
        /// Four times the area over 100 points, then times 30: an area of 50 gives 2, hence 60. An
        /// area of 100 would give 4 but 90 is expected, and 10 would give 0.4 but 30 is expected,
        /// so the factor is held between 1 and 3.
        /// </summary>
        [Theory]
        [InlineData(10, 30)]
        [InlineData(50, 60)]
        [InlineData(100, 90)]
        [InlineData(55, 66)]    // 220 / 100 = 2.2
        public void IntervalEstimateScalesByTheClampedShare(int imagingArea, int expected)
        {
            // 10 x 10 points; the sample is one LED in four.
            Assert.Equal(expected, analyzer.IntervalSpeculateTotalSaturabilityPercentage(Box(11, 11), 2, imagingArea, 8, 30));
        }

        [Fact]
        public void GreenGivesTheRedAndBlueComponents()
        {
            // Both components come from the same green 55: red 22 and blue 46.
            Assert.Equal(22, analyzer.GreenToRedSaturabilityPercentage(55));
            Assert.Equal(46, analyzer.GreenToBlueSaturabilityPercentage(55));
        }

        [Fact]
        public void AnalyzeRectLocationComparesOppositeSides()
        {
            // The upright 100 x 60 box passes. The second quad has a slanted right side (x 10 at
            // the top, 15 at the bottom) and the third a slanted bottom side (y 14 on the right,
            // 10 on the left), and both fail.
            Assert.True(analyzer.AnalyzeRectLocation(Box(100, 60)));
            Assert.False(analyzer.AnalyzeRectLocation(new[] { new Point(0, 0), new Point(10, 0), new Point(15, 10), new Point(0, 10) }));
            Assert.False(analyzer.AnalyzeRectLocation(new[] { new Point(0, 0), new Point(10, 0), new Point(10, 14), new Point(0, 10) }));
        }
    }
}
