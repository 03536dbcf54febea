using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;

using NovaCLB.Common;
using Nova.Correct.LEDMatch;

namespace Nova.Correct.Saturability
{
    /// <summary>
    /// Apart from startID, which AutomaticRegulationIA writes and reads across calls, no method
    /// here changes instance state; the public fields are tuning values read by the methods, so
    /// changing them at runtime changes later results.
    /// </summary>
    public class SaturabilityAndImagingArea
    {
        #region 参数
        //最终的饱和度定会在60~100%之间
        //[0% ~ 60%) -->  [20% ~ 60%)
        //[60% ~ 100%]  --> [60% ~ 100%]
        public float SPmin = 60f;
        /// <summary>
        /// SPmin and SPmax are the output range both map methods stretch into, and also the input
        /// breakpoints used when the color is none of Red, Green or Blue, which makes the mapping
        /// the identity apart from the 0..1000 clamp (for example 45 stays 45).
        /// </summary>
        public float SPmax = 100f;

        //红色
        //R [0% ~ 20%) -->  [0% ~ 20%)
        //R [20% ~ 40%)  --> [40% ~ 60%)
        //R [40% ~ 60%)  --> [60% ~ 80%)
        public float RedScreenMapSPMin = 20f;
        /// <summary>
        /// Screen breakpoints for red. Traced through mapSaturabilityPercentage with SPmin 60 and
        /// SPmax 100: below 20 the input is multiplied by 60/20 = 3 (10 gives 30), and from 20 up
        /// it follows 2 * input + 20, so 20 gives 60, 30 gives 80, 40 gives 100 and 50 gives 120.
        /// </summary>
        public float RedScreenMapSPMax = 40f;
        //绿色
        //G [0% ~ 50%) -->  [0% ~ 50%)
        //G [50% ~ 100%)  --> [50% ~ 100%)
        //G [100% ~ 150%]  --> [100% ~ 150%]
        //G [0%   ~ 50%)   -->  [0% ~ 50%)
        //G [50% ~ 100%]  -->  [50% ~ 100%]
        public float GreenScreenMapSPMin = 50f;
        /// <summary>
        /// Green screen breakpoints give 1.2 * input below 50 (25 gives 30) and 0.8 * input + 20
        /// from 50 up, so 50 gives 60, 75 gives 80 and 100 gives 100.
        /// </summary>
        public float GreenScreenMapSPMax = 100f;
        //蓝色
        //B [0% ~ 30%) -->  [0% ~ 30%)
        //B [30% ~ 60%)  --> [60% ~ 90%)
        //B [60% ~ 70%]  --> [90% ~ 100%]
        //B [0%   ~ 30%)   -->  [0% ~ 30%)
        //B [30% ~ 60%]  -->  [30% ~ 60%]
        public float BlueScreenMapSPMin = 30f;
        /// <summary>
        /// Blue screen breakpoints give 2 * input below 30 (15 gives 30) and 4/3 * input + 20 from
        /// 30 up, so 30 gives 60, 45 gives 80 and 60 gives 100.
        /// </summary>
        public float BlueScreenMapSPMax = 60f;

        //红色
        //R [60% ~ 100%]  --> [60% ~ 100%]
        public float RedCabinetMapSPMin = 60f;
        /// <summary>
        /// All three cabinet pairs start with the same values as SPmin and SPmax, so with these
        /// values CabinetMapSaturabilityPercentage returns its input unchanged except for clamping
        /// to 0..1000.
        /// </summary>
        public float RedCabinetMapSPMax = 100f;
        //绿色
        //G [60% ~ 100%]  -->  [60% ~ 100%]
        public float GreenCabinetMapSPMin = 60f;
        public float GreenCabinetMapSPMax = 100f;
        //蓝色
        //B [60% ~ 100%]  -->  [60% ~ 100%]
        public float BlueCabinetMapSPMin = 60f;
        public float BlueCabinetMapSPMax = 100f;

        //分析成像面积
        public int DefaultStep = 15;
        /// <summary>
        /// AutomaticRegulationIA and AutomaticRegulationIA2 stop once a measured area lies within
        /// MinArea..MaxArea inclusive, and both return false at once unless the history array has
        /// exactly DefaultStep slots.
        /// </summary>
        public int MinArea = 40;
        public int MaxArea = 100;
        /// <summary>
        /// Used by AnalyzeCameraProportion to scale the expected size, and by both
        /// ControlImagingArea2 overloads, where a box side at or below 0.8 of the matching image
        /// side gives Camera_AdjustCameraProportion instead of Camera_AdjustLEDinterlace.
        /// </summary>
        private double proportion = 0.8;
        /// <summary>
        /// Multiplier applied only by AutomaticRegulationIA: history slots hold step2 in units,
        /// while the returned thisParameters.step2 is units times step, so a one-unit move is
        /// returned as 20.
        /// </summary>
        public int step = 20;
        /// <summary>
        /// Index of the history slot AutomaticRegulationIA compares new results against; it lives
        /// on the instance and is reset to 0 only on the first call of a run, so one instance
        /// serves one run at a time.
        /// </summary>
        public int startID = 0;
        #endregion 参数

        #region 结构类型
        /// <summary>
        /// One history slot per move. state marks the slot as used. The step fields are cumulative
        /// positions in allParameters and deltas in the returned thisParameters.
        /// </summary>
        public struct AutoParameters
        {
            /// <summary>
            /// GetAllParametersTimes counts slots with state set, and both regulation methods use
            /// that count as the next free index, so used slots must be contiguous from index 0.
            /// </summary>
            public bool state;
            public bool autoFocus;
            /// <summary>
            /// AutomaticRegulationIA2 and its helpers move step3, step2 and step1, while
            /// AutomaticRegulationIA only ever sets step2.
            /// </summary>
            public int step3;
            public int step2;
            public int step1;
            //成像面积
            public double area;
        }
        #endregion 结构类型

        #region 枚举类型
        /// <summary>
        /// Result of the AnalyzeSaturabilityAndControlImagingArea overloads: ASCIA_LOW and
        /// ASCIA_HIGH report that the relevant percentage fell below or above that overload's band,
        /// ASCIA_FALSE a box too small for the LED count or, in the first overload, a failed
        /// analysis step.
        /// </summary>
        public enum ASCIAType
        {
            ASCIA_SUCCESS = 0,
            ASCIA_UNKNOWCOLOR = 1,
            ASCIA_LOW = 2,
            ASCIA_HIGH = 3,
            ASCIA_FALSE = 4,
        }

        //分析饱和度枚举类型
        public enum ASType
        {
            /// <summary>
            /// Returned by AnalyzeSaturability; AS_OTHERS is used when the box holds too few pixels
            /// for the requested sample count.
            /// </summary>
            AS_SUCCESS = 0,
            AS_FALSE_SORTRGB = 1,
            AS_FALSE_GETMEANVALUE = 2,
            AS_OTHERS = 3,
        }

        //成像面积枚举类型
        public enum CIAType
        {
            /// <summary>
            /// Returned by ControlImagingArea: CIA_INVALID_PARAS for an UNKNOWN color, CIA_OTHERS
            /// for a box too small, CIA_LOW for a dim saturation value and CIA_HIGH when a
            /// saturated color's secondary channel is also overexposed.
            /// </summary>
            CIA_SUCCESS = 0,
            CIA_INVALID_PARAS = 1,
            CIA_LOW = 3,
            CIA_HIGH = 4,
            CIA_OTHERS = 5,
        }

        //提醒类型
        public enum HintType
        {
            /// <summary>
            /// Set by the ControlImagingArea2 overloads as advice for the next shot;
            /// ImageArea_Normal is the starting value and is kept when no band changes it.
            /// </summary>
            ImageArea_Normal = 0,
            Camera_EnlargeImagingArea = 1,
            Camera_AdjustCameraProportion = 2,
            Camera_AdjustLEDinterlace = 3,
            Camera_ShrinkImagingArea = 4,
        }
        #endregion 枚举类型

        #region 方法

        #region 屏体分析
        /// <summary>
        /// 将图片分析的饱和度映射成最终的饱和度--屏体映射
        /// </summary>
        /// <param name="SaturabilityPercentage">映射前的饱和度</param>
        /// <param name="LEDColor"></param>
        /// <returns>最终的饱和度</returns>
        public float ScreenMapSaturabilityPercentage(float SaturabilityPercentage, LEDColorType LEDColor)
        {
            // Starts from SPmin/SPmax so an unlisted color maps to itself; the switch then swaps
            // in the per-color screen breakpoints, while the target range passed on is always
            // SPmin..SPmax.
            float Screen_standardSPmin = this.SPmin;
            float Screen_standardSPmax = this.SPmax;

            switch (LEDColor)
            {
                case LEDColorType.Red:
                    Screen_standardSPmin = RedScreenMapSPMin;
                    Screen_standardSPmax = RedScreenMapSPMax;
                    break;
                case LEDColorType.Green:
                    Screen_standardSPmin = GreenScreenMapSPMin;
                    Screen_standardSPmax = GreenScreenMapSPMax;
                    break;
                case LEDColorType.Blue:
                    Screen_standardSPmin = BlueScreenMapSPMin;
                    Screen_standardSPmax = BlueScreenMapSPMax;
                    break;
            }
            return mapSaturabilityPercentage(Screen_standardSPmin, Screen_standardSPmax, SaturabilityPercentage, this.SPmin, this.SPmax);
        }

        /// <summary>
        /// 将图片分析的饱和度映射成最终的饱和度--机柜映射
        /// </summary>
        /// <param name="SaturabilityPercentage">映射前的饱和度</param>
        /// <param name="LEDColor"></param>
        /// <returns>最终的饱和度</returns>
        public float CabinetMapSaturabilityPercentage(float SaturabilityPercentage, LEDColorType LEDColor)
        {
            // Same selection as ScreenMapSaturabilityPercentage but from the cabinet fields.
            float Cabinet_standardSPmin = this.SPmin;
            float Cabinet_standardSPmax = this.SPmax;

            switch (LEDColor)
            {
                case LEDColorType.Red:
                    Cabinet_standardSPmin = RedCabinetMapSPMin;
                    Cabinet_standardSPmax = RedCabinetMapSPMax;
                    break;
                case LEDColorType.Green:
                    Cabinet_standardSPmin = GreenCabinetMapSPMin;
                    Cabinet_standardSPmax = GreenCabinetMapSPMax;
                    break;
                case LEDColorType.Blue:
                    Cabinet_standardSPmin = BlueCabinetMapSPMin;
                    Cabinet_standardSPmax = BlueCabinetMapSPMax;
                    break;
            }
            return mapSaturabilityPercentage(Cabinet_standardSPmin, Cabinet_standardSPmax, SaturabilityPercentage, this.SPmin, this.SPmax);
        }

        /// <summary>
        /// Measures one channel's saturation in the box as the integer mean of its brightest
        /// mLED*nLED*multiple pixels and turns it into a percentage capped at 1000. The steps run
        /// in a fixed order: region copy, descending sort, mean of the head of the sorted copy,
        /// percentage. On the early return for a small box both outputs stay 0.
        /// </summary>
        public ASType AnalyzeSaturability(
            int nImageWidth,
            int nImageHeight,
            int mLED,
            int nLED,
            int multiple,
            LEDColorType currentColor,
            ushort[] imageDataBuffer,
            Point[] targetPoint,
            int maxGrayScale,
            out int saturabilityValue,
            out int saturabilityPercentage
            )
        {
            saturabilityValue = 0;
            saturabilityPercentage = 0;
            int overexposurePointQuantity = 0;
            ushort[] sortImageDataRegion = null;

            //根据四个角点坐标值获取矩形框的左上角点和右下角点的坐标值
            Rect targetRect;
            // The pixel count below uses right-left and bottom-top, one less per side than the
            // inclusive region GetRegionPixel copies; corners spanning 0..10 each way count 100
            // here while 121 values are copied.
            Point2Rect(targetPoint, out targetRect);

            //检查以targetPoint为角点的矩形框内的总点数是否大于mLED*nLED*multiple
            int pointQuantity = (targetRect.bottom - targetRect.top) * (targetRect.right - targetRect.left);
            // Needs more than mLED*nLED*multiple points in the box, or the top mLED*nLED*multiple
            // pixels used below could not exist.
            if (pointQuantity <= mLED * nLED * multiple)
            {
                return ASType.AS_OTHERS;
            }

            //（1）获取targetRect区域中当前颜色的像素
            ushort[] imageDataRegion = null;
            bool bRet = GetRegionPixel(nImageWidth, nImageHeight, currentColor, imageDataBuffer, targetRect, out imageDataRegion);

            //（2）将目标矩形中每个像素点的颜色值按降序排列
            bRet = SortRGB(mLED, nLED, multiple, imageDataRegion, out sortImageDataRegion);
            if (!bRet)
            {
                return ASType.AS_FALSE_SORTRGB;
            }

            //（3）如果总点数大于mLED*nLED，则取前mLED*nLED个点的色度值的平均值
            bRet = GetMeanValue(mLED, nLED, multiple, sortImageDataRegion, out saturabilityValue);
            // Averages the first mLED*nLED*multiple entries of the descending copy with integer
            // division; for example mLED*nLED = 4 and multiple 2 average the 8 brightest values,
            // and a sum of 1700 gives 212.
            if (!bRet)
            {
                return ASType.AS_FALSE_GETMEANVALUE;
            }

            //统计图片中大于等于maxGrayScale的过曝点个数
            overexposurePointQuantity = getOverexposurePointQuantity(imageDataRegion, maxGrayScale);

            //计算饱和度
            bRet = CalculateSaturabilityValue(mLED, nLED, maxGrayScale, saturabilityValue, overexposurePointQuantity, out saturabilityPercentage);
            // CalculateSaturabilityValue gives (int)(70 * value / (0.8 * maxGrayScale)), so with
            // maxGrayScale 255 a mean of 204 gives 70 and a fully clipped 255 gives 87; the cap
            // only matters for means far above maxGrayScale.
            if (saturabilityPercentage > 1000)
            {
                saturabilityPercentage = 1000;
            }

            return ASType.AS_SUCCESS;
        }

        /// <summary>
        /// 根据饱和度分析成像面积
        /// </summary>
        public CIAType ControlImagingArea(
            int nImageWidth,
            int nImageHeight,
            int mLED,
            int nLED,
            LEDColorType currentColor,
            ushort[] imageDataBuffer,
            Point[] targetPoint,
            int saturabilityValue,
            double threshold,
            int maxGrayScale,
            out int imagingArea
            )
        {
            // Estimates imaging area as bright pixels per LED, counting pixels above threshold
            // times the average of the brighter block maxima, divided by mLED*nLED.
            // saturabilityValue is taken as given from the caller and only decides LOW, HIGH and
            // which channel is counted.
            imagingArea = 0;

            if (currentColor == LEDColorType.UNKNOWN)
            {
                return CIAType.CIA_INVALID_PARAS;
            }

            //根据四个角点坐标值获取矩形框的左上角点和右下角点的坐标值
            Rect targetRect;
            Point2Rect(targetPoint, out targetRect);

            //检查以targetPoint为角点的矩形框内的总点数是否大于mLED*nLED
            int pointQuantity = (targetRect.bottom - targetRect.top) * (targetRect.right - targetRect.left);
            // Unlike AnalyzeSaturability this check ignores multiple.
            if (pointQuantity <= mLED * nLED)
            {
                return CIAType.CIA_OTHERS;
            }

            ushort[] imageDataRegion = null;

            //饱和度过低
            if (saturabilityValue < 0.2 * maxGrayScale)
            {
                // With maxGrayScale 255 any saturation value below 51 returns CIA_LOW and leaves
                // imagingArea at 0.
                return CIAType.CIA_LOW;
            }

            bool bRet = false;
            // A value at or above maxGrayScale switches to the secondary channel (Red to Green,
            // Green to Blue, Blue to Green); if at least mLED*nLED of its pixels also reach
            // maxGrayScale the result is CIA_HIGH, otherwise counting continues on that secondary
            // channel.
            if (saturabilityValue >= maxGrayScale)
            {
                //当前颜色已饱和，改用第二种颜色判断是否过曝
                currentColor = GetSecondaryColor(currentColor);
                bRet = GetRegionPixel(nImageWidth, nImageHeight, currentColor, imageDataBuffer, targetRect, out imageDataRegion);
                if (AnalyzeOverexposure(mLED, nLED, imageDataRegion, maxGrayScale))
                {
                    return CIAType.CIA_HIGH;
                }
            }
            else
            {
                bRet = GetRegionPixel(nImageWidth, nImageHeight, currentColor, imageDataBuffer, targetRect, out imageDataRegion);
            }

            //统计大于门限值的点数
            int pixelNumber = 0;
            // Inclusive box size, matching the region array GetRegionPixel built.
            int nWidth = targetRect.right - targetRect.left + 1;
            int nHeight = targetRect.bottom - targetRect.top + 1;
            pixelNumber = GetPixelNumber(mLED, nLED, nWidth, nHeight, imageDataRegion, threshold);
            // Integer division: 5000 counted pixels with mLED 16 and nLED 32 (512 LEDs) give 9,
            // and fewer than mLED*nLED counted pixels give 0.
            imagingArea = pixelNumber / (mLED * nLED);

            return CIAType.CIA_SUCCESS;
        }

        /// <summary>
        /// 根据当前拍摄的图片本次成像面积值和上次拍摄的图片本次成像面积值的占比，计算总的成像面积值
        /// </summary>
        /// <param name="mLED">箱体反支数</param>
        /// <param name="nLED">箱体正支数</param>
        /// <param name="MaxRows">相机的最大行数</param>
        /// <param name="MaxCols">相机的最大列数</param>
        /// <param name="WidthMin">预期物体的最小宽度值</param>
        /// <param name="HeightMin">预期物体的最小高度值</param>
        public void AnalyzeCameraProportion(int nImageWidth, int nImageHeight, int mLED, int nLED, int MaxRows, int MaxCols, out int WidthMin, out int HeightMin)
        {
            // Scales the image size by the share of the camera's columns and rows the LED array
            // takes, and by proportion; nLED 64 of MaxCols 256 with a 4000-wide image gives 0.25 *
            // 0.8 * 4000 = 800, and mLED 32 of MaxRows 256 with 3000 rows gives 300.
            double WidthProportion = (double)nLED / MaxCols;
            double HeightProportion = (double)mLED / MaxRows;

            WidthMin = (int)(WidthProportion * proportion * nImageWidth);
            HeightMin = (int)(HeightProportion * proportion * nImageHeight);
        }

        /// <summary>
        /// Measures all three channels of imageDataBuffer with AnalyzeSaturability2 before anything
        /// else, reports analyzeColor's percentage, and runs the area estimate on imageDataBuffer2
        /// with the first color, in currentColor's order, whose percentage lies within 30..120.
        /// Both buffers are read as interleaved three-channel data inside the same targetPoint box.
        /// </summary>
        public ASCIAType AnalyzeSaturabilityAndControlImagingArea(
            int nImageWidth,
            int nImageHeight,
            int mLED,
            int nLED,
            int multiple,
            LEDColorType currentColor,
            LEDColorType analyzeColor,
            ushort[] imageDataBuffer,
            ushort[] imageDataBuffer2,   //分析区域是targetPoint，用于分析成像面积
            Point[] targetPoint,
            double threshold,
            int maxGrayScale,
            out int saturabilityPercentage,
            out int imagingArea,
            out HintType ReminderType
            )
        {
            // All outputs are set first so every return leaves them defined; ReminderType stays
            // ImageArea_Normal unless an area estimate runs.
            saturabilityPercentage = 0;
            imagingArea = 0;

            ReminderType = HintType.ImageArea_Normal;

            if (currentColor == LEDColorType.UNKNOWN)
            {
                return ASCIAType.ASCIA_UNKNOWCOLOR;
            }

            bool bRet = false;
            int saturabilityPercentageRed = 0;
            int saturabilityPercentageGreen = 0;
            int saturabilityPercentageBlue = 0;
            int saturabilityValueRed = 0;
            int saturabilityValueGreen = 0;
            int saturabilityValueBlue = 0;

            //分析红色
            bRet = AnalyzeSaturability2(
                nImageWidth,
                nImageHeight,
                mLED,
                nLED,
                multiple,
                LEDColorType.Red,
                imageDataBuffer,
                targetPoint,
                maxGrayScale,
                out saturabilityValueRed,
                out saturabilityPercentageRed);
            // AnalyzeSaturability2 fails only on its box-size check, which does not depend on the
            // color, so if the box is too small this first check is the one that returns.
            if (!bRet)
            {
                return ASCIAType.ASCIA_FALSE;
            }

            //分析绿色
            bRet = AnalyzeSaturability2(
                nImageWidth,
                nImageHeight,
                mLED,
                nLED,
                multiple,
                LEDColorType.Green,
                imageDataBuffer,
                targetPoint,
                maxGrayScale,
                out saturabilityValueGreen,
                out saturabilityPercentageGreen);
            if (!bRet)
            {
                return ASCIAType.ASCIA_FALSE;
            }

            //分析蓝色
            bRet = AnalyzeSaturability2(
                nImageWidth,
                nImageHeight,
                mLED,
                nLED,
                multiple,
                LEDColorType.Blue,
                imageDataBuffer,
                targetPoint,
                maxGrayScale,
                out saturabilityValueBlue,
                out saturabilityPercentageBlue);
            if (!bRet)
            {
                return ASCIAType.ASCIA_FALSE;
            }

            // An analyzeColor outside Red, Green and Blue is rejected only here, after all three
            // measurements.
            switch (analyzeColor)
            {
                case LEDColorType.Red:
                    saturabilityPercentage = saturabilityPercentageRed;
                    break;
                case LEDColorType.Green:
                    saturabilityPercentage = saturabilityPercentageGreen;
                    break;
                case LEDColorType.Blue:
                    saturabilityPercentage = saturabilityPercentageBlue;
                    break;
                default:
                    return ASCIAType.ASCIA_UNKNOWCOLOR;
            }

            int[] SPs = new int[3];
            int[] Svs = new int[3];
            LEDColorType[] cs = new LEDColorType[3];
            // Orders the colors to try: currentColor first, then Red goes on to Green and Blue,
            // Green to Blue and Red, Blue to Green and Red. Svs and SPs stay aligned with cs, so
            // index i holds one color's value and percentage.
            switch (currentColor)
            {
                case LEDColorType.Red:
                    Svs[0] = saturabilityValueRed;
                    SPs[0] = saturabilityPercentageRed;
                    cs[0] = LEDColorType.Red;

                    Svs[1] = saturabilityValueGreen;
                    SPs[1] = saturabilityPercentageGreen;
                    cs[1] = LEDColorType.Green;

                    Svs[2] = saturabilityValueBlue;
                    SPs[2] = saturabilityPercentageBlue;
                    cs[2] = LEDColorType.Blue;

                    break;
                case LEDColorType.Green:
                    Svs[0] = saturabilityValueGreen;
                    SPs[0] = saturabilityPercentageGreen;
                    cs[0] = LEDColorType.Green;

                    Svs[1] = saturabilityValueBlue;
                    SPs[1] = saturabilityPercentageBlue;
                    cs[1] = LEDColorType.Blue;

                    Svs[2] = saturabilityValueRed;
                    SPs[2] = saturabilityPercentageRed;
                    cs[2] = LEDColorType.Red;

                    break;
                case LEDColorType.Blue:
                    Svs[0] = saturabilityValueBlue;
                    SPs[0] = saturabilityPercentageBlue;
                    cs[0] = LEDColorType.Blue;

                    Svs[1] = saturabilityValueGreen;
                    SPs[1] = saturabilityPercentageGreen;
                    cs[1] = LEDColorType.Green;

                    Svs[2] = saturabilityValueRed;
                    SPs[2] = saturabilityPercentageRed;
                    cs[2] = LEDColorType.Red;

                    break;
            }

            LEDColorType controlImagingAreaColor = LEDColorType.UNKNOWN;
            // Stops at the first color in range, so only that color's saturation value feeds the
            // area estimate.
            for (int i = 0; i < SPs.Length; i++)
            {
                // The band 30..120 is inclusive; for example percentages R 150, G 90, B 20 with
                // currentColor Red pick Green.
                if (SPs[i] >= 30 && SPs[i] <= 120)
                {
                    controlImagingAreaColor = cs[i];

                    bRet = ControlImagingArea2(
                      nImageWidth,
                      nImageHeight,
                      mLED,
                      nLED,
                      controlImagingAreaColor,
                      imageDataBuffer2,
                      targetPoint,
                      Svs[i],
                      threshold,
                      maxGrayScale,
                      out imagingArea,
                      out ReminderType
                      );
                    // ControlImagingArea2 fails only on an UNKNOWN color or a box too small.
                    if (!bRet)
                    {
                        return ASCIAType.ASCIA_FALSE;
                    }

                    break;
                }
            }

            // No color was in range, so the current color's own percentage in SPs[0] decides
            // between HIGH and LOW.
            if (controlImagingAreaColor == LEDColorType.UNKNOWN)
            {
                if (SPs[0] > 120)
                {
                    return ASCIAType.ASCIA_HIGH;
                }
                if (SPs[0] < 30)
                {
                    return ASCIAType.ASCIA_LOW;
                }
            }

            // Success is reported even when analyzeColor's own percentage is outside 30..120, as
            // long as some color was in band for the area estimate.
            return ASCIAType.ASCIA_SUCCESS;
        }

        //分析饱和度和成像面积未区分相机和打印机
        public ASCIAType AnalyzeSaturabilityAndControlImagingArea(
            int nImageWidth,
            int nImageHeight,
            int mLED,
            int nLED,
            int multiple,
            LEDColorType currentColor,
            LEDColorType analyzeColor,
            ushort[] imageDataBuffer,
            Point[] targetPoint,   //分析饱和度和成像面积都用targetPoint
            double threshold,
            int maxGrayScale,
            out int saturabilityPercentage,
            out int imagingArea,
            out HintType ReminderType
            )
        {
            // Walks along the color order starting at analyzeColor, with at most three
            // measurements: a percentage below 20 moves one step toward currentColor, above 120
            // one step away, and the first in 20..120 runs the area estimate on that color. The
            // return value reflects analyzeColor's percentage only, so the area may come from
            // another color while the result is LOW or HIGH. Saturation and area read the same
            // interleaved buffer and box.
            saturabilityPercentage = 0;
            imagingArea = 0;

            ReminderType = HintType.ImageArea_Normal;

            if (currentColor == LEDColorType.UNKNOWN || analyzeColor == LEDColorType.UNKNOWN)
            {
                return ASCIAType.ASCIA_UNKNOWCOLOR;
            }

            //根据四个角点坐标值获取矩形框的左上角点和右下角点的坐标值
            Rect targetRect;
            Point2Rect(targetPoint, out targetRect);

            //检查以targetPoint为角点的矩形框内的总点数是否大于mLED*nLED
            int pointQuantity = (targetRect.bottom - targetRect.top) * (targetRect.right - targetRect.left);
            // This is the only path to ASCIA_FALSE in this overload.
            if (pointQuantity <= mLED * nLED)
            {
                return ASCIAType.ASCIA_FALSE;
            }

            //当前的颜色在分析饱和度的顺序
            LEDColorType[] cs = new LEDColorType[3];

            switch (currentColor)
            {
                case LEDColorType.Red:
                    cs[0] = LEDColorType.Red;
                    cs[1] = LEDColorType.Green;
                    cs[2] = LEDColorType.Blue;

                    break;
                case LEDColorType.Green:
                    cs[0] = LEDColorType.Green;
                    cs[1] = LEDColorType.Blue;
                    cs[2] = LEDColorType.Red;

                    break;
                case LEDColorType.Blue:
                    cs[0] = LEDColorType.Blue;
                    cs[1] = LEDColorType.Green;
                    cs[2] = LEDColorType.Red;

                    break;
            }

            //定位分析饱和度的颜色
            int analyzeColorNo = 0;
            // Each color appears once in cs; if none matches, analyzeColorNo stays 0 and the walk
            // starts at currentColor.
            for (int i = 0; i < cs.Length; i++)
            {
                if (cs[i] == analyzeColor)
                {
                    analyzeColorNo = i;
                }
            }

            int saturabilityValue = 0;
            int saturabilityPercentageValue = 0;
            //分析饱和度
            for (int i = 0; i < 3; i++)
            {
                // The box-size check inside AnalyzeSaturability2 is the same one that already
                // passed above, so the outputs here are always filled.
                AnalyzeSaturability2(
                    nImageWidth,
                    nImageHeight,
                    mLED,
                    nLED,
                    multiple,
                    cs[analyzeColorNo],
                    imageDataBuffer,
                    targetPoint,
                    maxGrayScale,
                    out saturabilityValue,
                    out saturabilityPercentageValue);

                // saturabilityPercentage is overwritten each time analyzeColor itself is measured;
                // other colors only steer the walk.
                if (cs[analyzeColorNo] == analyzeColor)
                {
                    saturabilityPercentage = saturabilityPercentageValue;
                }

                // Example with currentColor Red and analyzeColor Green (index 1): Green at 10
                // moves to Red (index 0); Red at 60 runs the area estimate on Red, yet the method
                // returns ASCIA_LOW because Green's 10 is what was reported.
                if (saturabilityPercentageValue < 20)
                {
                    if (analyzeColorNo != 0)
                    {
                        analyzeColorNo--;
                    }
                    else
                    {
                        break;
                    }
                }
                else if (saturabilityPercentageValue > 120)
                {
                    // Above 120 moves toward the end of the order; at index 2 the walk stops with
                    // no area estimate, leaving imagingArea 0, as does a reading below 20 at index
                    // 0.
                    if (analyzeColorNo != 2)
                    {
                        analyzeColorNo++;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {

                    //控制成像面积
                    ControlImagingArea2(
                      nImageWidth,
                      nImageHeight,
                      mLED,
                      nLED,
                      cs[analyzeColorNo],
                      imageDataBuffer,
                      targetPoint,
                      saturabilityValue,
                      threshold,
                      maxGrayScale,
                      out imagingArea,
                      out ReminderType
                      );

                    // The three-measurement cap also ends a walk bouncing between two neighbours,
                    // one below 20 and one above 120.
                    break;
                }
            }


            // These limits match the walk's 20..120 band, so the result repeats analyzeColor's own
            // classification.
            if (saturabilityPercentage < 20)
            {
                return ASCIAType.ASCIA_LOW;
            }
            if (saturabilityPercentage > 120)
            {
                return ASCIAType.ASCIA_HIGH;
            }

            return ASCIAType.ASCIA_SUCCESS;
        }

        //分析饱和度和成像面积未区分相机和打印机(使用饱和度分析二)
        public ASCIAType AnalyzeSaturabilityAndControlImagingArea2(
            int nImageWidth,
            int nImageHeight,
            int mLED,
            int nLED,
            int multiple,
            LEDColorType currentColor,
            LEDColorType analyzeColor,
            ushort[] imageDataBuffer,
            Point[] targetPoint,   //分析饱和度和成像面积都用targetPoint
            double threshold,
            int maxGrayScale,
            out int saturabilityPercentage,
            out int imagingArea,
            out HintType ReminderType
            )
        {
            // Treats imageDataBuffer as a single channel with one value per pixel: the colors are
            // only checked for UNKNOWN, and saturation and area come from the colorless
            // AnalyzeSaturability2 and ControlImagingArea2 overloads. Its percentage uses the
            // 100-based scale of CalculateSaturabilityValueQSI and proceeds for any value in
            // 10..200 inclusive.
            saturabilityPercentage = 0;
            imagingArea = 0;

            ReminderType = HintType.ImageArea_Normal;

            if (currentColor == LEDColorType.UNKNOWN || analyzeColor == LEDColorType.UNKNOWN)
            {
                return ASCIAType.ASCIA_UNKNOWCOLOR;
            }

            //根据四个角点坐标值获取矩形框的左上角点和右下角点的坐标值
            Rect targetRect;
            Point2Rect(targetPoint, out targetRect);

            //检查以targetPoint为角点的矩形框内的总点数是否大于mLED*nLED
            int pointQuantity = (targetRect.bottom - targetRect.top) * (targetRect.right - targetRect.left);
            if (pointQuantity <= mLED * nLED)
            {
                return ASCIAType.ASCIA_FALSE;
            }

            int saturabilityValue = 0;
            int saturabilityPercentageValue = 0;

            //分析饱和度
            AnalyzeSaturability2(
                nImageWidth,
                nImageHeight,
                mLED,
                nLED,
                multiple,
                imageDataBuffer,
                targetPoint,
                maxGrayScale,
                out saturabilityValue,
                out saturabilityPercentageValue);
            saturabilityPercentage = saturabilityPercentageValue;

            // With maxGrayScale 255 a saturation value of 20 gives (int)(100 * 20 / 204.0) = 9,
            // below 10, so the area step is skipped and imagingArea stays 0.
            if (saturabilityPercentageValue < 10)
            {
                return ASCIAType.ASCIA_LOW;
            }
            if (saturabilityPercentageValue > 200)
            {
                return ASCIAType.ASCIA_HIGH;
            }

            //控制成像面积
            ControlImagingArea2(
              nImageWidth,
              nImageHeight,
              mLED,
              nLED,    
              imageDataBuffer,           
              targetPoint,
              saturabilityValue,
              threshold,
              maxGrayScale,
              out imagingArea,
              out ReminderType
              );

            // The colorless ControlImagingArea2 can only fail on the box size already checked
            // above.
            return ASCIAType.ASCIA_SUCCESS;
        }

        /// <summary>
        /// Block-based saturation for one channel of an interleaved buffer: GetSaturabilityValue
        /// combines per-block maxima with a bonus for bright pixel counts, and
        /// CalculateSaturabilityValue scales the result by 70 / (0.8 * maxGrayScale). Returns false
        /// only for a box with no more than mLED*nLED pixels.
        /// </summary>
        public bool AnalyzeSaturability2(
            int nImageWidth,
            int nImageHeight,
            int mLED,
            int nLED,
            int multiple,
            LEDColorType currentColor,
            ushort[] imageDataBuffer,
            Point[] targetPoint,
            int maxGrayScale,
            out int saturabilityValue,
            out int saturabilityPercentage)
        {
            saturabilityValue = 0;
            saturabilityPercentage = 0;
            int overexposurePointQuantity = 0;

            //根据四个角点坐标值获取矩形框的左上角点和右下角点的坐标值
            Rect targetRect;
            Point2Rect(targetPoint, out targetRect);

            //检查以targetPoint为角点的矩形框内的总点数是否大于mLED*nLED
            int pointQuantity = (targetRect.bottom - targetRect.top) * (targetRect.right - targetRect.left);
            if (pointQuantity <= mLED * nLED)
            {
                return false;
            }

            //（1）获取以targetPoint为角点的矩形框不同颜色的像素值
            ushort[] imageDataRegion = null;
            // An UNKNOWN currentColor gives an all-zero region and, with a positive maxGrayScale,
            // a saturation value of 0.
            bool bRet = GetRegionPixel(nImageWidth, nImageHeight, currentColor, imageDataBuffer, targetRect, out imageDataRegion);

            //计算分析获得饱和度
            int nWidth = targetRect.right - targetRect.left + 1;
            // Inclusive box size, so it matches the length of the region array indexed inside
            // GetSaturabilityValue.
            int nHeight = targetRect.bottom - targetRect.top + 1;
            saturabilityValue = GetSaturabilityValue(mLED, nLED, nWidth, nHeight, multiple, imageDataRegion, maxGrayScale); 

            //计算饱和度
            bRet = CalculateSaturabilityValue(mLED, nLED, maxGrayScale, saturabilityValue, overexposurePointQuantity, out saturabilityPercentage);
            // The cap is reachable because each block score adds a bonus of up to 1000 * block
            // pixels / (mLED*nLED) to the block maximum.
            if (saturabilityPercentage > 1000)
            {
                saturabilityPercentage = 1000;
            }

            return true;
        }

        /// <summary>
        /// Single-channel variant: each buffer value is one pixel, the block score comes from
        /// GetSaturabilityValueQSI, whose bright-count bonus divides by 16 instead of mLED*nLED,
        /// and the percentage is 100 * value / (0.8 * maxGrayScale).
        /// </summary>
        public bool AnalyzeSaturability2(
            int nImageWidth,
            int nImageHeight,
            int mLED,
            int nLED,
            int multiple,
            ushort[] imageDataBuffer,
            Point[] targetPoint,
            int maxGrayScale,
            out int saturabilityValue,
            out int saturabilityPercentage
           )
        {
            saturabilityValue = 0;
            saturabilityPercentage = 0;
            int overexposurePointQuantity = 0;

            //根据四个角点坐标值获取矩形框的左上角点和右下角点的坐标值
            Rect targetRect;
            Point2Rect(targetPoint, out targetRect);

            //检查以targetPoint为角点的矩形框内的总点数是否大于mLED*nLED
            int pointQuantity = (targetRect.bottom - targetRect.top) * (targetRect.right - targetRect.left);
            if (pointQuantity <= mLED * nLED)
            {
                return false;
            }

            //（1）获取以targetPoint为角点的矩形框不同颜色的像素值
            ushort[] imageDataRegion = null;
            // Reads imageDataBuffer as one value per pixel.
            bool bRet = GetRegionPixel(nImageWidth, nImageHeight, imageDataBuffer, targetRect, out imageDataRegion);

            //计算分析获得饱和度
            int nWidth = targetRect.right - targetRect.left + 1;
            int nHeight = targetRect.bottom - targetRect.top + 1;
            saturabilityValue = GetSaturabilityValueQSI(mLED, nLED, nWidth, nHeight, multiple, imageDataRegion, maxGrayScale);

            //计算饱和度
            bRet = CalculateSaturabilityValueQSI(mLED, nLED, maxGrayScale, saturabilityValue, overexposurePointQuantity, out saturabilityPercentage);
            // With maxGrayScale 255 a block value of 204 gives 100, and a value of 2040 or more
            // reaches the 1000 cap.
            if (saturabilityPercentage > 1000)
            {
                saturabilityPercentage = 1000;
            }

            return true;
        }

        /// <summary>
        /// Estimates the imaging area of one channel of an interleaved buffer from
        /// GetPixelNumber2's bright-pixel count and Ratio, choosing a formula by W_Use, a figure
        /// derived only from the box size and the LED counts. Outputs an area score and a reminder;
        /// the score is 1000 whenever W_Use is 50 or less. Returns false only for an UNKNOWN color
        /// or a box too small.
        /// </summary>
        public bool ControlImagingArea2(
            int nImageWidth,
            int nImageHeight,
            int mLED,
            int nLED,
            LEDColorType currentColor,
            ushort[] imageDataBuffer,
            Point[] targetPoint,
            int saturabilityValue,
            double threshold,
            int maxGrayScale,
            out int imagingArea,
            out HintType reminder
            )
        {
            reminder = HintType.ImageArea_Normal;
            imagingArea = 0;

            if (currentColor == LEDColorType.UNKNOWN)
            {
                return false;
            }

            //根据四个角点坐标值获取矩形框的左上角点和右下角点的坐标值
            Rect targetRect;
            Point2Rect(targetPoint, out targetRect);

            //检查以targetPoint为角点的矩形框内的总点数是否大于mLED*nLED
            int pointQuantity = (targetRect.bottom - targetRect.top) * (targetRect.right - targetRect.left);
            if (pointQuantity <= mLED * nLED)
            {
                return false;
            }

            //（1）获取以targetPoint为角点的矩形框不同颜色的像素值
            ushort[] imageDataRegion = null;
            bool bRet = GetRegionPixel(nImageWidth, nImageHeight, currentColor, imageDataBuffer, targetRect, out imageDataRegion);

            double N_result = 0;        //真实的成像面积数值
            double R_Result = 0;        //亮点占真实面积的比值
            int W_Use = 0;              //实际占用的灯点数
            int resultb = 0;            //亮点的数量
            int L = targetRect.right - targetRect.left + 1;     //长方形的长度
            int S = targetRect.bottom - targetRect.top + 1;     //长方形的宽度
            // disr = ceil(S / (mLED/8)) and disc = ceil(L / (nLED/8)); mLED 32 and nLED 64 give x
            // 4 and y 8, and an 800x400 box then gives disc 100 and disr 100.
            int x = mLED / 8;           //按四分之一求成像面积
            int y = nLED / 8;           //按四分之二求成像面积
            int disr = (int)System.Math.Ceiling((double)S / x);
            int disc = (int)System.Math.Ceiling((double)L / y);
            double threshold_value = 0;    //二值化的阈值
            // Clamped so the binarization threshold below never exceeds half of maxGrayScale.
            if (saturabilityValue > maxGrayScale)
            {
                saturabilityValue = maxGrayScale;
            }
            threshold_value = 0.5 * saturabilityValue;
            // GetPixelNumber2 zeroes blocks whose maximum is under threshold_value, counts pixels
            // above threshold times their block maximum in the others, and returns that count in
            // resultb and the busiest blocks' share of bright pixels in R_Result.
            GetPixelNumber2(mLED, nLED, L, S, imageDataRegion, threshold, threshold_value, out resultb, out R_Result);
            // resultb becomes bright pixels per LED, for example 61440 / (32 * 64) = 30.
            resultb = resultb / (mLED * nLED);
            N_result = 0.6;                            //默认照片的灯点覆盖良好        
            // The product is truncated to int before the integer division by 64: with the 800x400
            // example, (int)(0.6 * 100 * 100) = 6000 and 6000 / 64 = 93, which falls in the middle
            // band.
            W_Use = (int)((N_result) * disc * disr) / 64;         //如果N_result = 1，那么表示应占用的成像区域为50，如果N_result = 0.6，那么应占用的成像区域为30                                                
            // Upper band: an area up to 80 is taken as is; above that, with R_Result at most 0.6
            // the line k*resultb + b maps 80 to 80 and W_Use to about 150. For W_Use 230, k =
            // 70/150 = 0.4667 and b = 80 - 37 = 43, so resultb 200 gives 93 + 43 = 136.
            if (W_Use > 150)//该条件下的区域不均匀，采用最大的连通域的比例来表示成像区域
            {
                if (resultb <= 80)
                {
                    imagingArea = resultb;
                    // Below 50 the enlarge reminder is set; 50..80 keeps ImageArea_Normal.
                    if (imagingArea < 50)
                    {
                        reminder = HintType.Camera_EnlargeImagingArea;
                    }
                }
                else
                {
                    if (R_Result <= 0.6)
                    {
                        double k = ((double)70 / (W_Use - 80));
                        int b = 80 - (int)(80 * k);
                        imagingArea = (int)(resultb * k) + b;
                    }
                    else
                    {
                        // With R_Result above 0.6 the score is 300 * R_Result - 30, for example
                        // 0.75 gives 225 - 30 = 195.
                        double conK = 300;                       //提高了的增益倍数
                        int conB = -30;                          //便宜量                    
                        imagingArea = (int)(R_Result * conK) + conB;
                        reminder = HintType.Camera_ShrinkImagingArea;
                    }
                }
            }
            // The bands are W_Use > 150, 50 < W_Use <= 150 and W_Use <= 50.
            if (W_Use > 50 && W_Use <= 150)//该条件下的区域不均匀，采用最大的连通域的比例来表示成像区域
            {
                if (resultb <= 50)
                {
                    imagingArea = resultb;
                    if (imagingArea != 50)
                        reminder = HintType.Camera_EnlargeImagingArea;
                    else reminder = HintType.ImageArea_Normal;
                }
                else
                {
                    if (R_Result <= 0.6)
                    {
                        // This line maps resultb 50 to 50 and resultb W_Use to 150; with W_Use 93,
                        // k = 100/43 = 2.326 and b = 50 - 116 = -66, so resultb 120 gives 279 - 66
                        // = 213.
                        double k = ((double)100 / (W_Use - 50));
                        int b = 50 - (int)(50 * k);
                        imagingArea = (int)(resultb * k) + b;
                    }
                    else
                    {
                        double conK = 300;                       //提高了的增益倍数
                        int conB = -30;                          //便宜量
                        imagingArea = (int)(R_Result * conK) + conB;
                        // Box sides are compared with 0.8 of the full image: a box at or below
                        // that in either direction asks for a camera proportion change, otherwise
                        // for an LED interlace change.
                        if ((L <= proportion * nImageWidth) || (S <= proportion * nImageHeight))
                        {
                            reminder = HintType.Camera_AdjustCameraProportion;
                        }
                        else reminder = HintType.Camera_AdjustLEDinterlace;
                    }
                }
            }
            if (W_Use <= 50)
            {
                // 1000 is a fixed value, not a computed area; for example a 200x200 box with mLED
                // 32 and nLED 64 gives disr 50, disc 25 and W_Use (int)(750.0) / 64 = 11, which
                // lands here.
                imagingArea = 1000;
                if ((L <= proportion * nImageWidth) || (S <= proportion * nImageHeight))
                {
                    reminder = HintType.Camera_AdjustCameraProportion;
                }
                else reminder = HintType.Camera_AdjustLEDinterlace;
            }
            // Writes the score to the debug output only; it has no effect on the result.
            Debug.WriteLine("新成像面积(demo)：" + imagingArea.ToString());
            return true;
        }

        /// <summary>
        /// Single-channel area estimate with the same structure as the colored overload, but its
        /// band limits, slopes and multiplier come from one of two constant sets chosen by the LED
        /// counts, and saturabilityValue is used unclamped before halving.
        /// </summary>
        public bool ControlImagingArea2(
            int nImageWidth,
            int nImageHeight,
            int mLED,
            int nLED,
            ushort[] imageDataBuffer,
            Point[] targetPoint,
            int saturabilityValue,
            double threshold,
            int maxGrayScale,
            out int imagingArea,
            out HintType reminder
            )
        {
            reminder = HintType.ImageArea_Normal;

            double N_result = 0;        //真实的成像面积数值
            double R_Result = 0;        //亮点占真实面积的比值
            int W_Use = 0;              //实际占用的灯点数
            imagingArea = 0;            //最后的成像面积比值
            int resultb = 0;            //亮点的数量 
            int L = 0;                  //长方形的长度
            int S = 0;                  //长方形的宽度
            int x = mLED / 8;           //按四分之一求成像面积
            int y = nLED / 8;           //按四分之二求成像面积
            double threshold_value = 0;//二值化的阈值 

            int average_matrix = 0;        //对平均值矩阵中的0个像素进行填充

            int multi = 0;           //用于控制函数阈值，在64位滤波矩阵中进行搜索时的阈值乘以的系数
            int sign_change = 0;       //用于表明图像为单屏的图像还是双屏图像         
            //根据四个角点坐标值获取矩形框的左上角点和右下角点的坐标值
            Rect targetRect;
            Point2Rect(targetPoint, out targetRect);

            //检查以targetPoint为角点的矩形框内的总点数是否大于mLED*nLED
            int pointQuantity = (targetRect.bottom - targetRect.top) * (targetRect.right - targetRect.left);
            if (pointQuantity <= mLED * nLED)
            {
                return false;
            }

            //（1）获取以targetPoint为角点的矩形框不同颜色的像素值
            ushort[] imageDataRegion = null;
            bool bRet = GetRegionPixel(nImageWidth, nImageHeight, imageDataBuffer, targetRect, out imageDataRegion);

            L = targetRect.right - targetRect.left + 1;
            S = targetRect.bottom - targetRect.top + 1;
            int disr = (int)System.Math.Ceiling((double)S / x);
            int disc = (int)System.Math.Ceiling((double)L / y);
            // Both limits must hold for the first set: mLED 32 and nLED 64 use N_result 0.6, upper
            // limit 80, lower limit 20 and multiplier 2, while nLED 256 switches to 1, 45, 15 and
            // 3.
            if ((nLED <= 240) && (mLED <= 180)) //对于单屏的而言
            {
                N_result = 0.6;             //默认照片的灯点覆盖良好        
                average_matrix = 80;        //对于平均值矩阵中进行填充，由于得到的平均值矩阵不能只对角线有值，还需要填充0
                sign_change = 20;
                multi = 2;
            }
            else                               //对于双屏及双屏以上的模组
            {
                N_result = 1;              //默认照片的灯点覆盖良好      
                average_matrix = 45;        //对于平均值矩阵进行填充，由于得到的平均值矩阵不能只对角线有值，还需要填充0
                sign_change = 15;
                multi = 3;
            }
            R_Result = 0;

            // Without the clamp of the colored overload, a saturation value above maxGrayScale
            // puts the block threshold above half of maxGrayScale.
            threshold_value = 0.5 * saturabilityValue;
            GetPixelNumber2(mLED, nLED, L, S, imageDataRegion, threshold, threshold_value, out resultb, out R_Result);
            resultb = resultb / (mLED * nLED);

            // Here the division by 64 happens in double before truncation: the 800x400 box with
            // mLED 32 and nLED 64 gives (int)(6000 / 64.0) = 93, above 80, so the upper band
            // applies.
            W_Use = (int)((N_result) * disc * disr / 64);         //如果N_result = 1，那么表示应占用的成像区域为50，如果N_result = 0.6，那么应占用的成像区域为30                                                
            if (W_Use > average_matrix)//该条件下的区域不均匀，采用最大的联通域的比例来表示成像区域
            {
                // At or below sign_change the score is resultb times multi; for example resultb 18
                // with multi 2 gives 36 and the enlarge reminder.
                if (resultb <= sign_change)
                {
                    imagingArea = resultb * multi;
                    if (imagingArea == 50)
                        reminder = HintType.ImageArea_Normal;
                    else reminder = HintType.Camera_EnlargeImagingArea;
                }
                else
                {
                    // R_Result is compared with N_result, 0.6 or 1 depending on the set; with
                    // N_result 1 the ratio formula below is used only when R_Result exceeds 1.
                    if (R_Result <= N_result)
                    {
                        // This line maps resultb sign_change to 50 and resultb W_Use to about 150;
                        // with sign_change 20 and W_Use 93, k = 100/73 = 1.370 and b = 50 - 27 =
                        // 23, so resultb 60 gives 82 + 23 = 105.
                        double k = (100 / (W_Use - (double)sign_change));
                        int b = 50 - (int)(sign_change * k);
                        imagingArea = (int)(resultb * k) + b;
                    }
                    else
                    {
                        double conK = 300;                       //调的增益倍数
                        int conB = -30;                          //便宜量
                        imagingArea = (int)(R_Result * conK) + conB;
                        reminder = HintType.Camera_ShrinkImagingArea;
                    }
                }
            }
            // The bands are W_Use > average_matrix, sign_change < W_Use <= average_matrix and
            // W_Use <= sign_change.
            if ((W_Use <= average_matrix) && (W_Use > sign_change))
            {
                // The middle band repeats the upper band's formulas; only the reminder for a high
                // R_Result differs.
                if (resultb <= sign_change)
                {
                    imagingArea = resultb * multi;
                    if (imagingArea == 50)
                        reminder = HintType.ImageArea_Normal;
                    else reminder = HintType.Camera_EnlargeImagingArea;
                }
                else
                {
                    if (R_Result <= N_result)
                    {
                        double k = (100 / (W_Use - (double)sign_change));
                        int b = 50 - (int)(sign_change * k);
                        imagingArea = (int)(resultb * k) + b;
                    }
                    else
                    {
                        double conK = 300;                       //调的增益倍数
                        int conB = -30;                          //便宜量
                        imagingArea = (int)(R_Result * conK) + conB;
                        if ((L <= proportion * nImageWidth) || (S <= proportion * nImageHeight))
                        {
                            reminder = HintType.Camera_AdjustCameraProportion;
                        }
                        else reminder = HintType.Camera_AdjustLEDinterlace;
                    }
                }
            }
            if (W_Use <= sign_change)
            {
                // For example with the first constant set and a 200x200 box with mLED 32 and nLED
                // 64: 0.6 * 25 * 50 / 64 = 11.7, truncated to 11, not above 20.
                imagingArea = 1000;
                if ((L <= proportion * nImageWidth) || (S <= proportion * nImageHeight))
                {
                    reminder = HintType.Camera_AdjustCameraProportion;
                }
                else reminder = HintType.Camera_AdjustLEDinterlace;
            }
            Debug.WriteLine("新成像面积(demo)：" + imagingArea.ToString());
            return true;
        }

        /// <summary>
        /// 自动调整成像面积的算法2，从自动调整成像面积的算法1中分离，从而可通过参数的个数调用不同方法
        /// </summary>
        /// <param name="area"></param>
        /// <param name="allParameters"></param>
        /// <param name="thisParameters"></param>
        /// <returns>为真表示还需要继续调节，为假表示调节完成，无需继续调节</returns>
        public bool AutomaticRegulationIA2(double area, ref AutoParameters[] allParameters, ref AutoParameters thisParameters)
        {
            // One step of the step3-first regulation: the caller passes the area measured at the
            // current position, the history array it owns between calls and a move struct, and
            // gets back in thisParameters the relative move to make next, with true while more
            // moves are wanted. Slot 0 is the starting position and each later slot the position
            // after one move. thisParameters is not cleared here, so fields a branch does not set
            // keep what the caller passed.
            if (allParameters.Length != DefaultStep)
            {
                return false;
            }

            //获取已自动分析过的次数
            int times = GetAllParametersTimes(allParameters);
            // All slots used: the run ends without a further move.
            if (times == DefaultStep)
            {
                return false;
            }

            //当测得的成像面积值在规定范围内时，认为对焦完成，无需继续调节，直接退出
            if (area >= MinArea && area <= MaxArea)
            {
                return false;
            }

            // First call of a run: an area already above MaxArea ends the run at once; otherwise
            // slot 0 records the start and slot 1 a position one step3 unit out, which the caller
            // is told to move.
            if (times == 0)
            {
                //初始值 > MaxArea 不需要调节
                if (area > MaxArea)
                {
                    return false;
                }

                allParameters[0].state = true;
                allParameters[0].autoFocus = true;
                allParameters[0].area = area;

                thisParameters.state = true;

                thisParameters.step3 = 1;//（+）相机向远离屏体方向移动1步

                allParameters[1].state = true;
                allParameters[1].autoFocus = true;
                allParameters[1].step3 = 1;

                return true;
            }

            // The measured area belongs to the last used slot, the position the previous move led
            // to.
            allParameters[times - 1].area = area;

            //初始值 < MinArea
            if (area < MinArea)
            {
                // Too small: once step3 has gone out to 8 or more without any used slot being
                // negative, the next move is one unit back in, and only step3 of the new slot is
                // written, as -1.
                if (AdjustFarToEnd(allParameters))
                {
                    thisParameters.state = true;
                    thisParameters.autoFocus = true;
                    thisParameters.step3 = -1;//（-）相机向靠近屏体方向移动1步

                    allParameters[times].state = true;
                    allParameters[times].autoFocus = true;
                    allParameters[times].step3 = -1;
                }
                else
                {
                    // Otherwise AllParametersGoOn continues from the last two slots.
                    AllParametersGoOn(ref allParameters, ref thisParameters);
                }
            }

            //初始值 > MaxArea
            if (area > MaxArea)
            {
                // Too large: AllParametersGoBack chooses the next slot; since in-range areas
                // returned earlier, exactly one of the two ifs runs.
                AllParametersGoBack(ref allParameters, ref thisParameters);
            }

            // An all-zero move ends the run, for example when AllParametersGoBack reverses step2
            // at a slot where step3 and step2 are both 0.
            if (thisParameters.step3 == 0 && thisParameters.step2 == 0 && thisParameters.step1 == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 自动调整成像面积的算法1
        /// </summary>
        /// <param name="area"></param>
        /// <param name="allParameters"></param>
        /// <param name="thisParameters"></param>
        /// <returns>为真表示还需要继续调节，为假表示调节完成，无需继续调节</returns>
        public bool AutomaticRegulationIA(double area, ref AutoParameters[] allParameters, ref AutoParameters thisParameters)
        {
            // One step of the step2-only regulation, in slot units multiplied by step on output,
            // with the reference slot startID kept on the instance. A result within
            // MinArea..MaxArea ends the run, a drift of more than 11 units from the reference
            // jumps 40 units back and makes that point the new reference at position 0, and
            // otherwise the move depends on how the new area compares with the reference's area.
            if (allParameters.Length != DefaultStep)
            {
                return false;
            }

            //获取已自动分析过的次数
            int times = GetAllParametersTimes(allParameters);
            if (times == DefaultStep)
            {
                return false;
            }

            //当测得的成像面积值在规定范围内时，认为对焦完成，无需继续调节，直接退出
            if (area >= MinArea && area <= MaxArea)
            {
                return false;
            }

            if (times == 0)
            {
                // startID is reset only here, so a run must begin with an all-unused history for
                // the instance state to match it.
                startID = 0;

                allParameters[0].state = true;
                allParameters[0].area = area;

                thisParameters.state = true;
                // The first move is one unit of step2 in the negative direction, returned as -20
                // with step 20.
                thisParameters.step2 = -1;

                allParameters[1].state = true;
                allParameters[1].step2 = -1;

                thisParameters.step2 = thisParameters.step2 * step;

                return true;
            }

            //记录当次的测试结果
            allParameters[times - 1].area = area;

            // Call right after a restart: the reference is the restart slot itself, so the
            // direction is taken from the two slots before it (times-3 and times-2), and the new
            // slot records plus or minus 1 relative to the restart's 0; this needs at least three
            // used slots.
            if (startID == (times - 1))
            {
                thisParameters.state = true;
                thisParameters.step2 = allParameters[times - 2].step2 - allParameters[times - 3].step2;
                thisParameters.step2 = thisParameters.step2 / (System.Math.Abs(thisParameters.step2));

                allParameters[times].state = true;
                allParameters[times].step2 = thisParameters.step2;

                thisParameters.step2 = thisParameters.step2 * step;

                return true;
            }

            // direct is the sign of the net movement since the reference, or the sign of the
            // current position when there is none; a reference at 0 and current slot at -3 give
            // -1.
            int direct = allParameters[times - 1].step2 - allParameters[startID].step2;
            if (direct == 0)
            {
                direct = allParameters[times - 1].step2 / (System.Math.Abs(allParameters[times - 1].step2));
            }
            else
            {
                direct = direct / System.Math.Abs(direct);
            }

            // More than 11 units from the reference without reaching the range: move 40 units
            // against direct, -800 or 800 steps after scaling by 20, and record the new slot as
            // position 0, the next reference.
            if (System.Math.Abs(allParameters[times - 1].step2 - allParameters[startID].step2) > 11)
            {
                thisParameters.state = true;
                thisParameters.step2 = (-direct) * 40;

                allParameters[times].state = true;
                allParameters[times].step2 = 0;

                startID = times;

                thisParameters.step2 = thisParameters.step2 * step;
                return true;
            }


            //初始值 < MinArea
            if (area < MinArea)
            {
                //上一次值 < MinArea
                if (allParameters[startID].area < MinArea)
                {
                    // Reference and new area both too small: within 3 of each other moves 3 units
                    // on; more than 3 smaller moves to one unit past the reference on the side
                    // away from the current slot; more than 3 larger moves one unit on and makes
                    // the slot just measured the new reference.
                    if (System.Math.Abs(allParameters[startID].area - area) <= 3)
                    {
                        thisParameters.state = true;
                        thisParameters.step2 = 3 * direct;

                        allParameters[times].state = true;
                        allParameters[times].step2 = allParameters[times - 1].step2 + 3 * direct;
                    }
                    else
                        if (allParameters[startID].area - area > 3)
                        {
                            thisParameters.state = true;
                            // For example reference at 0 (area 30), current at -3 (area 25),
                            // direct -1: the new slot is 0 - (-1) = 1 and the returned move is 1 -
                            // (-3) = 4 units.
                            thisParameters.step2 = allParameters[startID].step2 - direct - allParameters[times - 1].step2;

                            allParameters[times].state = true;
                            allParameters[times].step2 = allParameters[startID].step2 - direct;
                        }
                        else
                        {
                            thisParameters.state = true;
                            thisParameters.step2 = direct;

                            allParameters[times].state = true;
                            allParameters[times].step2 = allParameters[times - 1].step2 + direct;
                            // The reference becomes times-1, the slot just measured, so later
                            // drift is measured from there.
                            startID = times - 1;
                        }
                }

                //上一次值 > MaxArea
                if (allParameters[startID].area > MaxArea)
                {
                    // The reference was too large and this area is too small, so the range was
                    // crossed: step back 3 units against direct.
                    thisParameters.state = true;
                    thisParameters.step2 = (-direct) * 3;

                    allParameters[times].state = true;
                    allParameters[times].step2 = allParameters[times - 1].step2 - direct * 3;
                }
            }

            //初始值 > MaxArea
            if (area > MaxArea)
            {
                //上一次值 > MaxArea
                if (allParameters[startID].area > MaxArea)
                {
                    // Mirror of the too-small case: here an area that grew by more than 3 counts
                    // as the one moving away from the range.
                    if (System.Math.Abs(allParameters[startID].area - area) <= 3)
                    {
                        thisParameters.state = true;
                        thisParameters.step2 = 3 * direct;

                        allParameters[times].state = true;
                        allParameters[times].step2 = allParameters[times - 1].step2 + 3 * direct;
                    }
                    else
                        if (area - allParameters[startID].area > 3)
                        {
                            thisParameters.state = true;
                            thisParameters.step2 = allParameters[startID].step2 - direct - allParameters[times - 1].step2;

                            allParameters[times].state = true;
                            allParameters[times].step2 = allParameters[startID].step2 - direct;
                        }
                        else
                        {
                            thisParameters.state = true;
                            thisParameters.step2 = direct;

                            allParameters[times].state = true;
                            allParameters[times].step2 = allParameters[times - 1].step2 + direct;
                            startID = times - 1;
                        }
                }
                //上一次值 < MinArea
                if (allParameters[startID].area < MinArea)
                {
                    thisParameters.state = true;
                    thisParameters.step2 = (-direct) * 3;

                    allParameters[times].state = true;
                    allParameters[times].step2 = allParameters[times - 1].step2 - direct * 3;
                }
            }

            // Scales the unit move to the step count returned to the caller.
            thisParameters.step2 = thisParameters.step2 * step;
            if (thisParameters.step3 == 0 && thisParameters.step2 == 0 && thisParameters.step1 == 0)
            {
                return false;
            }

            return true;
        }
        #endregion 屏体分析

        #region 两张图片之间的对比
        //判断两张图片对比的饱和度是否相差50%
        public bool ContrastSaturabilityPercentage(int saturabilityPercentage1, int saturabilityPercentage2)
        {
            double percent = 0;
            // Both branches divide by saturabilityPercentage1: 100 and 40 give 0.6 and 40 and 100
            // give 1.5, both true, while 100 and 60 give 0.4, false. A first value of 0 gives
            // infinity (true) or, with both 0, NaN (false).
            if (saturabilityPercentage1 >= saturabilityPercentage2)
            {
                percent = (double)(saturabilityPercentage1 - saturabilityPercentage2) / saturabilityPercentage1;
            }
            else
            {
                percent = (double)(saturabilityPercentage2 - saturabilityPercentage1) / saturabilityPercentage1;
            }

            if (percent > 0.5)
            {
                return true;
            }

            return false;
        }
        #endregion 两张图片之间的对比

        #region 间隔预估
        /// <summary>
        /// Scales imagingArea by LEDTotal / LEDInterval, divides it by the box's pixel count and
        /// multiplies saturabilityPercentageInterval by that ratio; imagingArea 500, LEDTotal 4,
        /// LEDInterval 1 and a 1000-pixel box give 2000 / 1000 = 2, so 40 becomes 80.
        /// </summary>
        public int IntervalSpeculateTotalSaturabilityPercentage(Point[] targetPoint, int LEDInterval, int imagingArea, int LEDTotal, int saturabilityPercentageInterval)
        {
            Rect targetRect;
            Point2Rect(targetPoint, out targetRect);
            // A box with zero width or height makes the ratio infinite or NaN, and both fall to
            // the final else below, giving 3.
            int pointQuantity = (targetRect.bottom - targetRect.top) * (targetRect.right - targetRect.left);

            // Multiplies before dividing in int, so 500 * 4 / 3 is 666.
            imagingArea = imagingArea * LEDTotal / LEDInterval;
            //占总面积的比
            double proportionValue = (double)imagingArea / pointQuantity;

            // The ratio is clamped to 1..3, so the estimate is at most three times the interval
            // percentage.
            double clampedProportion = 0.0;
            if (proportionValue <= 1)
            {
                clampedProportion = 1;
            }
            else if (proportionValue <= 3)
            {
                clampedProportion = proportionValue;
            }
            else
            {
                clampedProportion = 3;
            }

            return (int)(clampedProportion * saturabilityPercentageInterval);
        }
        #endregion 间隔预估

        #region 屏幕显示
        //绿色红色分量信息
        public int GreenToRedSaturabilityPercentage(int saturabilityPercentageG)
        {
            // Truncates: 100 gives 40 and 57 gives 22.
            return (int)(0.4 * saturabilityPercentageG);
        }

        //绿色蓝色分量信息
        public int GreenToBlueSaturabilityPercentage(int saturabilityPercentageG)
        {
            // Truncates: 100 gives 85 and 57 gives 48.
            return (int)(0.85 * saturabilityPercentageG);
        }
        #endregion 屏幕显示

        #region 矩形框位置
        /// <summary>
        /// Accepts the four corners when both pairs of opposite sides, AB with CD and DA with BC,
        /// are similar in length. Squared lengths are compared, so the 0.6 limit on their ratio
        /// lets the shorter side go down to about 0.775 of the longer; angles are not checked, so
        /// any parallelogram passes.
        /// </summary>
        public bool AnalyzeRectLocation(Point[] targetPoint)
        {
            //判断点ABCD组成的四边形是否是矩形
            double distanceSquareAB = 0;
            double distanceSquareCD = 0;
            double distanceSquareDA = 0;
            double distanceSquareBC = 0;

            //对边相等
            distanceSquareAB = (targetPoint[0].X - targetPoint[1].X) *
                         (targetPoint[0].X - targetPoint[1].X) +
                         (targetPoint[0].Y - targetPoint[1].Y) *
                         (targetPoint[0].Y - targetPoint[1].Y);
            distanceSquareCD = (targetPoint[2].X - targetPoint[3].X) *
                        (targetPoint[2].X - targetPoint[3].X) +
                        (targetPoint[2].Y - targetPoint[3].Y) *
                        (targetPoint[2].Y - targetPoint[3].Y);

            //平行相同
            distanceSquareDA = (targetPoint[3].X - targetPoint[0].X) *
                        (targetPoint[3].X - targetPoint[0].X) +
                        (targetPoint[3].Y - targetPoint[0].Y) *
                        (targetPoint[3].Y - targetPoint[0].Y);
            distanceSquareBC = (targetPoint[1].X - targetPoint[2].X) *
                        (targetPoint[1].X - targetPoint[2].X) +
                        (targetPoint[1].Y - targetPoint[2].Y) *
                        (targetPoint[1].Y - targetPoint[2].Y);

            // For example AB 100 and CD 80 give 6400 / 10000 = 0.64, which passes; CD 70 gives
            // 0.49, which fails.
            double rateAC = 0;
            double rateBD = 0;
            if (distanceSquareAB >= distanceSquareCD)
            {
                rateAC = distanceSquareCD / distanceSquareAB;
            }
            else
            {
                rateAC = distanceSquareAB / distanceSquareCD;
            }

            if (distanceSquareDA >= distanceSquareBC)
            {
                rateBD = distanceSquareBC / distanceSquareDA;
            }
            else
            {
                rateBD = distanceSquareDA / distanceSquareBC;
            }

            if (rateAC < 0.6)
            {
                return false;
            }
            if (rateBD < 0.6)
            {
                return false;
            }

            return true;
        }
        #endregion 矩形框位置
        #region Private方法

        /// <summary>
        /// 计算当前的测试次数
        /// </summary>
        /// <param name="allParameters"></param>
        /// <returns></returns>
        private int GetAllParametersTimes(AutoParameters[] allParameters)
        {
            // Counts used slots anywhere in the array, not only a leading run of them.
            int times = 0;

            for (int i = 0; i < allParameters.Length; i++)
            {
                if (allParameters[i].state)
                {
                    times++;
                }
            }

            return times;
        }

        /// <summary>
        /// 从调节的初始位置向远离屏体方向移动若干步仍未检测到满足范围内的成像面积，则认为相机需要向靠近屏体方向移动调节
        /// </summary>
        /// <param name="allParameters"></param>
        /// <returns>为真表示从初始位置向远离屏体方向移动若干步，为假表示从初始位置向靠近屏体方向调节</returns>
        private bool AdjustFarToEnd(AutoParameters[] allParameters)
        {
            // direct becomes -1 if any used slot has a negative step3; the result is true only
            // when none has and the last used slot's step3 is 8 or more. At least one slot must be
            // used.
            int times = 0;
            int direct = 1;

            //获取已自动分析过的次数
            for (int i = 0; i < allParameters.Length; i++)
            {
                if (allParameters[i].state)
                {
                    times++;
                    if (allParameters[i].step3 < 0)
                    {
                        direct = -1;
                    }
                }
            }

            //根据第一次和最后一次的测试数据，判断是否已经进行了向远离屏体方向移动的调节
            if (direct > 0 && allParameters[times - 1].step3 >= 8)
                return true;

            return false;
        }

        /// <summary>
        /// 在一次测得的成像面积无法落入规定范围内且已进行过的次数未超过上限时，采用此调节方法，继续进行下一次的调节
        /// </summary>
        /// <param name="allParameters"></param>
        /// <param name="thisParameters"></param>
        private void AllParametersGoOn(ref AutoParameters[] allParameters, ref AutoParameters thisParameters)
        {
            // Plans the next slot from the last two used slots, times-1 and times-2, so at least
            // two must be used and one must be free; thisParameters gets the move and the new slot
            // the resulting position.
            int times = GetAllParametersTimes(allParameters);

            //分析最近两次测试结果的调节步数是否是“一正一负”
            if (
                (allParameters[times - 1].step3 < 0)
                && (allParameters[times - 2].step3 > 0)
                )
            {
                //直接拉开差距
                thisParameters.state = true;
                // Sign flip in step3: one more unit inward; only step3 is set here, so the new
                // slot's step2 and step1 add whatever thisParameters already holds.
                thisParameters.step3 = -1;

                allParameters[times].state = true;
                allParameters[times].autoFocus = true;
                allParameters[times].step3 = allParameters[times - 1].step3 + thisParameters.step3;
                allParameters[times].step2 = allParameters[times - 1].step2 + thisParameters.step2;
                allParameters[times].step1 = allParameters[times - 1].step1 + thisParameters.step1;

                return;
            }

            // Still too small at the previous slot: repeat the last move, doubled when the area
            // changed by less than 5; step3 1 then 2 with areas 30 and 33 give a move of 2 and a
            // new step3 of 4.
            if (allParameters[times - 2].area < MinArea)
            {
                if (Math.Abs(allParameters[times - 1].area - allParameters[times - 2].area) < 5)
                {
                    thisParameters.state = true;
                    thisParameters.step3 = (allParameters[times - 1].step3 - allParameters[times - 2].step3) * 2;
                    thisParameters.step2 = (allParameters[times - 1].step2 - allParameters[times - 2].step2) * 2;
                    thisParameters.step1 = (allParameters[times - 1].step1 - allParameters[times - 2].step1) * 2;

                    allParameters[times].state = true;
                    allParameters[times].autoFocus = true;
                    allParameters[times].step3 = allParameters[times - 1].step3 + thisParameters.step3;
                    allParameters[times].step2 = allParameters[times - 1].step2 + thisParameters.step2;
                    allParameters[times].step1 = allParameters[times - 1].step1 + thisParameters.step1;
                }
                else
                {
                    thisParameters.state = true;
                    thisParameters.step3 = allParameters[times - 1].step3 - allParameters[times - 2].step3;
                    thisParameters.step2 = allParameters[times - 1].step2 - allParameters[times - 2].step2;
                    thisParameters.step1 = allParameters[times - 1].step1 - allParameters[times - 2].step1;

                    allParameters[times].state = true;
                    allParameters[times].autoFocus = true;
                    allParameters[times].step3 = allParameters[times - 1].step3 + thisParameters.step3;
                    allParameters[times].step2 = allParameters[times - 1].step2 + thisParameters.step2;
                    allParameters[times].step1 = allParameters[times - 1].step1 + thisParameters.step1;
                }
            }
            else
            {
                // The previous slot was not below MinArea, so the move shrinks to a single unit.
                int step3Length = 0;

                int direct = 0;
                int step2 = 0;
                int step1 = 0;

                step3Length = allParameters[times - 1].step3 - allParameters[times - 2].step3;
                if (Math.Abs(step3Length) > 1)
                {
                    // With a step3 jump larger than 1, keep moving one unit in step3's current
                    // direction. Otherwise the next move switches to one unit of step2, signed by
                    // step2 if step3 is 0 and by step3 otherwise. A zero step2 in that case
                    // gives no move.
                    direct = allParameters[times - 1].step3 / Math.Abs(allParameters[times - 1].step3);
                }
                else
                {
                    if (allParameters[times - 1].step3 == 0)
                    {
                        step2 = Math.Sign(allParameters[times - 1].step2);
                    }
                    else
                    {
                        step2 = allParameters[times - 1].step3 / Math.Abs(allParameters[times - 1].step3);
                    }
                }

                thisParameters.state = true;
                thisParameters.step3 = direct;
                thisParameters.step2 = step2;
                thisParameters.step1 = step1;

                allParameters[times].state = true;
                allParameters[times].autoFocus = true;
                allParameters[times].step3 = allParameters[times - 1].step3 + thisParameters.step3;
                allParameters[times].step2 = allParameters[times - 1].step2 + thisParameters.step2;
                allParameters[times].step1 = allParameters[times - 1].step1 + thisParameters.step1;
            }
        }

        /// <summary>
        /// 在一次测得的成像面积超出规定范围且已进行过的次数未超过上限时，采用此调节方法，继续进行下一次的调节
        /// </summary>
        /// <param name="allParameters"></param>
        /// <param name="thisParameters"></param>
        private void AllParametersGoBack(ref AutoParameters[] allParameters, ref AutoParameters thisParameters)
        {
            // Counterpart of AllParametersGoOn for an area above MaxArea; it also needs two used
            // slots and a free one.
            int times = GetAllParametersTimes(allParameters);

            //分析最近两次测试结果的调节步数是否是“一正一负”
            if (
                (allParameters[times - 1].step3 < 0)
                && (allParameters[times - 2].step3 > 0)
                )
            {
                //直接拉开差距
                thisParameters.state = true;
                thisParameters.autoFocus = true;
                // Sign flip in step3: the new slot is set outright to step3 0, step2 -1, step1 0,
                // and the same values are returned as the move.
                thisParameters.step3 = 0;
                thisParameters.step2 = -1;
                thisParameters.step1 = 0;

                allParameters[times].state = true;
                allParameters[times].autoFocus = true;
                allParameters[times].step3 = 0;
                allParameters[times].step2 = -1;
                allParameters[times].step1 = 0;

                return;
            }

            // The previous slot was below MaxArea, so the new slot is placed one unit on from the
            // previous slot rather than the last one; step3 2 (area 30) then 4 (area 120) give a
            // jump of 2, so the new slot is step3 3 and the move is -1.
            if (allParameters[times - 2].area < MaxArea)
            {
                int step3Length = 0;

                int direct = 0;
                int step2 = 0;
                int step1 = 0;

                step3Length = allParameters[times - 1].step3 - allParameters[times - 2].step3;
                if (Math.Abs(step3Length) > 1)
                {
                    direct = allParameters[times - 1].step3 / Math.Abs(allParameters[times - 1].step3);
                }
                else
                {
                    if (allParameters[times - 1].step3 == 0)
                    {
                        step2 = allParameters[times - 1].step2 / Math.Abs(allParameters[times - 1].step2);
                    }
                    else
                    {
                        step2 = allParameters[times - 1].step3 / Math.Abs(allParameters[times - 1].step3);
                    }
                }

                thisParameters.state = true;
                thisParameters.autoFocus = true;
                // As in AllParametersGoOn, thisParameters is the move from slot times-1 to the new
                // slot, here one unit on from slot times-2.
                thisParameters.step3 = allParameters[times - 2].step3 + direct - allParameters[times - 1].step3;//（+）相机向远离屏体方向移动1步
                thisParameters.step2 = allParameters[times - 2].step2 + step2 - allParameters[times - 1].step2;
                thisParameters.step1 = allParameters[times - 2].step1 + step1 - allParameters[times - 1].step1;

                allParameters[times].state = true;
                allParameters[times].autoFocus = true;
                allParameters[times].step3 = allParameters[times - 2].step3 + direct;
                allParameters[times].step2 = allParameters[times - 2].step2 + step2;
                allParameters[times].step1 = allParameters[times - 2].step1 + step1;
            }
            else
            {
                // The previous slot was not below MaxArea either: step back one unit from the last
                // slot.
                int direct = 0;
                int step3 = 0;
                int step2 = 0;
                int step1 = 0;

                step3 = allParameters[times - 1].step3;
                if (Math.Abs(step3) > 0)
                {
                    // Reverses one unit against the last step3 direction. If step3 is 0, step2 is
                    // reversed instead; a zero step2 gives no move.
                    direct = -allParameters[times - 1].step3 / Math.Abs(allParameters[times - 1].step3);
                }
                else
                {
                    step2 = -Math.Sign(allParameters[times - 1].step2);
                }

                thisParameters.state = true;
                thisParameters.autoFocus = true;
                thisParameters.step3 = direct;
                thisParameters.step2 = step2;
                thisParameters.step1 = step1;

                allParameters[times].state = true;
                allParameters[times].autoFocus = true;
                allParameters[times].step3 = allParameters[times - 1].step3 + direct;
                allParameters[times].step2 = allParameters[times - 1].step2 + step2;
                allParameters[times].step1 = allParameters[times - 1].step1 + step1;
            }
        }

        /// <summary>
        /// Red and Blue both give Green and Green gives Blue; any other value gives UNKNOWN.
        /// </summary>
        private LEDColorType GetSecondaryColor(LEDColorType currentColor)
        {
            LEDColorType analyzeColor = LEDColorType.UNKNOWN;

            switch (currentColor)
            {
                case LEDColorType.Red:
                   analyzeColor = LEDColorType.Green;
                   break;
                case LEDColorType.Green:
                   analyzeColor = LEDColorType.Blue;
                   break;
                case LEDColorType.Blue:
                   analyzeColor = LEDColorType.Green;
                   break;
            }

            return analyzeColor;
        }

        /// <summary>
        /// Red gives Blue, Green and Blue both give Red; any other value gives UNKNOWN.
        /// </summary>
        private LEDColorType GetThirdColor(LEDColorType currentColor)
        {
            LEDColorType analyzeColor = LEDColorType.UNKNOWN;

            switch (currentColor)
            {
                case LEDColorType.Red:
                    analyzeColor = LEDColorType.Blue;
                    break;
                case LEDColorType.Green:
                    analyzeColor = LEDColorType.Red;
                    break;
                case LEDColorType.Blue:
                    analyzeColor = LEDColorType.Red;
                    break;
            }

            return analyzeColor;
        }

        private bool AnalyzeOverexposure(int mLED, int nLED, ushort[] imageDataRegion, int maxGrayScale)
        {
            //统计图片中大于等于maxGrayScale的过曝点个数，并判断是否超出mLED*nLED个
            int overexposurePointQuantity = getOverexposurePointQuantity(imageDataRegion, maxGrayScale);

            // True when pixels at or above maxGrayScale number at least mLED*nLED; with 512 LEDs,
            // 512 clipped pixels give true and 511 give false.
            int multiple = overexposurePointQuantity / (mLED * nLED);
            if (multiple >= 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 将以targetPoint为角点的矩形框四个坐标值转化成矩形框的左上角点和右下角的的坐标值
        /// </summary>
        /// <param name="targetPoint"></param>
        /// <param name="targetRect"></param>
        private void Point2Rect(Point[] targetPoint, out Rect targetRect)
        {
            // Each side comes from the two corners lying on it: left is the smaller X of corners 0
            // and 3, top the smaller Y of 0 and 1, right the larger X of 1 and 2, bottom the
            // larger Y of 2 and 3, so the corners must come top-left, top-right, bottom-right,
            // bottom-left. Callers treat right and bottom as inclusive.
            targetRect = new Rect();

            //矩形框左上角点的坐标值
            if (targetPoint[0].X < targetPoint[3].X)
            {
                targetRect.left = targetPoint[0].X;
            }
            else
            {
                targetRect.left = targetPoint[3].X;
            }

            if (targetPoint[0].Y < targetPoint[1].Y)
            {
                targetRect.top = targetPoint[0].Y;
            }
            else
            {
                targetRect.top = targetPoint[1].Y;
            }

            //矩形框右下角点的坐标值
            if (targetPoint[1].X < targetPoint[2].X)
            {
                targetRect.right = targetPoint[2].X;
            }
            else
            {
                targetRect.right = targetPoint[1].X;
            }

            if (targetPoint[2].Y < targetPoint[3].Y)
            {
                targetRect.bottom = targetPoint[3].Y;
            }
            else
            {
                targetRect.bottom = targetPoint[2].Y;
            }
        }

        /// <summary>
        /// 获取搜索到的测试区域中所有的指定颜色的图片像素值
        /// </summary>
        /// <param name="nImageWidth">图片的宽度值</param>
        /// <param name="nImageHeight">图片的高度值</param>
        /// <param name="currentColor">当前分析饱和度的颜色</param>
        /// <param name="imageDataBuffer">存储图片的红，绿，蓝三色分量信息的数组</param>
        /// <param name="targetRect">检测到的测试框的左上角点和右下角点的坐标值</param>
        /// <param name="imageDataRegion">获取检测区域像素值</param>
        private bool GetRegionPixel(
            int nImageWidth,
            int nImageHeight,
            LEDColorType currentColor,
            ushort[] imageDataBuffer,
            Rect targetRect,
            out ushort[] imageDataRegion
            )
        {
            // Copies an inclusive box from an image of nImageWidth columns stored row-major with
            // three values per pixel, the channel offset being the integer value of currentColor.
            // A box with left 10, top 5, right 12, bottom 6 in a 100-wide image holds 6 pixels; i
            // 4 is row 1, column 1, image pixel 611, read at 1833 plus the offset. The box must
            // lie inside the image.
            int pointQuantity = (targetRect.right - targetRect.left + 1) * (targetRect.bottom - targetRect.top + 1);
            //获取targetRect区域中当前颜色的像素
            imageDataRegion = new ushort[pointQuantity];
            int focusID = 0;
            int focusRow = 0;
            int focusCol = 0;
            int detectRectwidth = targetRect.right - targetRect.left + 1;

            // For UNKNOWN the zero-filled array is still handed back, along with false.
            if (currentColor == LEDColorType.UNKNOWN)
            {
                return false;
            }

            for (int i = 0; i < pointQuantity; i++)
            {
                focusRow = i / detectRectwidth;
                focusCol = i - detectRectwidth * focusRow;

                focusID = (focusRow + targetRect.top) * nImageWidth + (focusCol + targetRect.left);
                imageDataRegion[i] = imageDataBuffer[focusID * 3 + (int)currentColor];
            }

            return true;
        }

        private bool GetRegionPixel(
            int nImageWidth,
            int nImageHeight,
            ushort[] imageDataBuffer,
            Rect targetRect,
            out ushort[] imageDataRegion
            )
        {
            int pointQuantity = (targetRect.right - targetRect.left + 1) * (targetRect.bottom - targetRect.top + 1);
            //获取targetRect区域中当前颜色的像素
            imageDataRegion = new ushort[pointQuantity];
            int focusID = 0;
            int focusRow = 0;
            int focusCol = 0;
            int detectRectwidth = targetRect.right - targetRect.left + 1;

            for (int i = 0; i < pointQuantity; i++)
            {
                focusRow = i / detectRectwidth;
                focusCol = i - detectRectwidth * focusRow;

                focusID = (focusRow + targetRect.top) * nImageWidth + (focusCol + targetRect.left);
                // Single-channel variant: one value per pixel, read at the image pixel index
                // itself.
                imageDataRegion[i] = imageDataBuffer[focusID];
            }

            return true;
        }

        private bool SortRGB(
            int mLED,
            int nLED,
            int multiple,
            ushort[] imageDataRegion,
            out ushort[] sortImageDataRegion
            )
        {
            List<ushort> imageDataList = new List<ushort>();
            imageDataList.AddRange(imageDataRegion);
            // Builds a new list, so the region array keeps its order; ascending sort then reverse
            // gives descending values.
            imageDataList.Sort();
            imageDataList.Reverse();
            sortImageDataRegion = imageDataList.ToArray();

            return true;
        }

        private bool GetMeanValue(
            int mLED,
            int nLED,
            int multiple,
            ushort[] sortImageDataRegion,
            out int saturabilityValue)
        {
            saturabilityValue = 0;
            // sortImageDataRegion must hold at least mLED*nLED*multiple entries, or the index runs
            // past the end.
            for (int i = 0; i < mLED*nLED*multiple; i++)//计算亮度最大的前mLED*n*multiple个像素的平均值
            {
                saturabilityValue = saturabilityValue + sortImageDataRegion[i];
            }
            // The sum is an int and the mean is truncated.
            saturabilityValue = saturabilityValue / (mLED*nLED*multiple);

            return true;
        }

        /// <summary>
        /// 获取64位滤波后，每一个像素的平均值，并在筛选出其中最大的8个像素点的均值看作饱和度的值（每个判断的权重相同）
        /// </summary>
        /// <param name="mLED"></param>
        /// <param name="nLED"></param>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <param name="multiple"></param>
        /// <param name="imageDataRegion"></param>
        /// <param name="maxGrayScale"></param>
        /// <returns></returns>
        private int GetSaturabilityValue(
            int mLED,
            int nLED,
            int nWidth,
            int nHeight,
            int multiple,
            ushort[] imageDataRegion,
            int maxGrayScale
            )
        {
            // Splits the box into mLED/4 block rows and nLED/4 block columns; LED_single_x_Image
            // is the block width in pixels and LED_single_y_Image the block height, both rounded
            // up so every pixel index stays inside the grid. mLED 32 and nLED 64 give 8x16 = 128
            // blocks, and a 161x81 box gives blocks 11 wide and 11 high.
            int LED_single_x = mLED / 4;
            int LED_single_y = nLED / 4;

            int LED_single_x_Image = (int)System.Math.Ceiling((double)nWidth / LED_single_y);
            int LED_single_y_Image = (int)System.Math.Ceiling((double)nHeight / LED_single_x);

            int[] ave_single = new int[LED_single_x * LED_single_y];
            int[] num_single = new int[LED_single_x * LED_single_y];
            int[] quan_single = new int[LED_single_x * LED_single_y];

            int pix = 0;
            int ID = 0;
            int x = 0;
            int y = 0;
            int locationX = 0;
            int locationY = 0;

            for (int i = 0; i < nHeight; i++)
            {
                x = i / LED_single_y_Image;
                locationX = i * nWidth;
                locationY = x * LED_single_y;
                for (int j = 0; j < nWidth; j++)
                {
                    pix = locationX + j;
                    y = j / LED_single_x_Image;

                    ID = locationY + y;
                    // Counts per block the pixels at or above 0.8 of maxGrayScale, 204 for 255,
                    // alongside the block maximum.
                    if (imageDataRegion[pix] >= 0.8 * maxGrayScale)
                    {
                        num_single[ID]  = num_single[ID] + 1;                          //计算中间部分的大于230的数量的个数，表示64位滤波后整体的平均值偏大                       
                    }
                    if (imageDataRegion[pix] > ave_single[ID])
                    {
                        ave_single[ID] = imageDataRegion[pix];
                    } 
 
                }
            }
            for (int i = 0; i < ave_single.Length;i++)
            {
                // Each block score is its maximum plus a bonus of 1000 * bright count /
                // (mLED*nLED), truncated; a maximum of 240 with 40 bright pixels and 2048 LEDs
                // gives 240 + 19 = 259.
                quan_single[i] = 1000 * num_single[i] / (mLED * nLED);          //*1000便于之后的分析，减少运算量，按照每个32的点为基准，可看作四个小区域的总区域的大小
                ave_single[i] = ave_single[i] + quan_single[i];                 //在分析的过程中需要乘以成像面积的大小
            }
            double saturabilityValueBuff = 0;
            int[] aveSingleSort = new int[LED_single_x * LED_single_y];   //亮度取最大的前1/7
            ave_single.CopyTo(aveSingleSort, 0);                              //按照从大到小排列像素的饱和度值           
            Array.Sort(aveSingleSort);
            Array.Reverse(aveSingleSort);
            // Averages the highest seventh of the block scores, 18 of 128 in the example above;
            // fewer than 7 blocks are all averaged, and the mean is truncated on return.
            int countSingSortLength = aveSingleSort.Length / 7;        //只计算1/7的长度的数值的平均值，因为一般5*5的LED均匀性良好    
            if (countSingSortLength != 0)
            {
                for (int i = 0; i < countSingSortLength; i++)
                {
                    saturabilityValueBuff = saturabilityValueBuff + aveSingleSort[i];
                }
                saturabilityValueBuff = saturabilityValueBuff / countSingSortLength;
            }
            else
            {
                for (int i = 0; i < aveSingleSort.Length; i++)
                {
                    saturabilityValueBuff = saturabilityValueBuff + aveSingleSort[i];
                }
                 saturabilityValueBuff = saturabilityValueBuff/aveSingleSort.Length;
            }
            return (int)saturabilityValueBuff;
        }

        /// <summary>
        /// Same block scoring as GetSaturabilityValue except for the divisor of the bright-count
        /// bonus.
        /// </summary>
        private int GetSaturabilityValueQSI(
            int mLED,
            int nLED,
            int nWidth,
            int nHeight,
            int multiple,
            ushort[] imageDataRegion,
            int maxGrayScale
            )
        {
            int LED_single_x = mLED / 4;
            int LED_single_y = nLED / 4;

            int LED_single_x_Image = (int)System.Math.Ceiling((double)nWidth / LED_single_y);
            int LED_single_y_Image = (int)System.Math.Ceiling((double)nHeight / LED_single_x);

            int[] ave_single = new int[LED_single_x * LED_single_y];
            int[] num_single = new int[LED_single_x * LED_single_y];
            int[] quan_single = new int[LED_single_x * LED_single_y];

            int pix = 0;
            int ID = 0;
            int x = 0;
            int y = 0;
            int locationX = 0;
            int locationY = 0;

            for (int i = 0; i < nHeight; i++)
            {
                x = i / LED_single_y_Image;
                locationX = i * nWidth;
                locationY = x * LED_single_y;
                for (int j = 0; j < nWidth; j++)
                {
                    pix = locationX + j;
                    y = j / LED_single_x_Image;

                    ID = locationY + y;
                    if (imageDataRegion[pix] >= 0.8 * maxGrayScale)
                    {
                        num_single[ID] = num_single[ID] + 1;                          //计算中间部分的大于230的数量的个数，表示64位滤波后整体的平均值偏大                       
                    }
                    if (imageDataRegion[pix] > ave_single[ID])
                    {
                        ave_single[ID] = imageDataRegion[pix];
                    }

                }
            }
            for (int i = 0; i < ave_single.Length; i++)
            {
                // Fixed divisor 16: 8 bright pixels add 1000 * 8 / 16 = 500 to a block maximum of,
                // say, 240.
                quan_single[i] = 1000 * num_single[i] / 16;          //*1000便于之后的分析，减少运算量
                ave_single[i] = ave_single[i] + quan_single[i];                 //在分析的过程中需要乘以成像面积的大小
            }
            double saturabilityValueBuff = 0;
            int[] aveSingleSort = new int[LED_single_x * LED_single_y];   //亮度取最大的前1/7
            ave_single.CopyTo(aveSingleSort, 0);                              //按照从大到小排列像素的饱和度值           
            Array.Sort(aveSingleSort);
            Array.Reverse(aveSingleSort);
            int countSingSortLength = aveSingleSort.Length / 7;        //只计算1/7的长度的数值的平均值，因为一般5*5的LED均匀性良好    
            if (countSingSortLength != 0)
            {
                for (int i = 0; i < countSingSortLength; i++)
                {
                    saturabilityValueBuff = saturabilityValueBuff + aveSingleSort[i];
                }
                saturabilityValueBuff = saturabilityValueBuff / countSingSortLength;
            }
            else
            {
               for (int i = 0; i < aveSingleSort.Length; i++)
                {
                    saturabilityValueBuff = saturabilityValueBuff + aveSingleSort[i];
                }
                 saturabilityValueBuff = saturabilityValueBuff/aveSingleSort.Length;
            }
            return (int)saturabilityValueBuff;
        }

        /// <summary>
        /// Counts values at or above maxGrayScale, so a pixel exactly at the maximum counts as
        /// overexposed.
        /// </summary>
        private int getOverexposurePointQuantity(ushort[] imageDataRegion, int maxGrayScale)
        {
            int overexposurePointQuantity = 0;

            foreach (ushort imageData in imageDataRegion)
            {
                if (imageData >= maxGrayScale)
                {
                    overexposurePointQuantity++;
                }
            }

            return overexposurePointQuantity;
        }

        /// <summary>
        /// Scales to 100 at 0.8 * maxGrayScale: with 255, a value of 204 gives 100 and 102 gives
        /// 50.
        /// </summary>
        private bool CalculateSaturabilityValueQSI(
            int mLED,
            int nLED,
            int maxGrayScale,
            int saturabilityValue,
            int overexposurePointQuantity,
            out int saturabilityPercentage
            )
        {
            //相机拍摄的图片的饱和度需要映射成显示图片的饱和度:     
            saturabilityPercentage = (int)(100 * saturabilityValue / (0.8 * maxGrayScale));//0.8*220=176

            return true;
        }

        /// <summary>
        /// Scales to 70 at 0.8 * maxGrayScale: with 255, 204 gives 70 and 102 gives 35; 70 *
        /// saturabilityValue is an int product before the double division.
        /// </summary>
        private bool CalculateSaturabilityValue(
            int mLED,
            int nLED,
            int maxGrayScale,
            int saturabilityValue,
            int overexposurePointQuantity,
            out int saturabilityPercentage
            )
        {
            //相机拍摄的图片的饱和度需要映射成显示图片的饱和度:      
            saturabilityPercentage = (int)(70 * saturabilityValue / (0.8 * maxGrayScale));

            return true;
        }

        /// <summary>
        /// 查找矩形框中大于 thresholdValue * threshold 的像素个数
        /// </summary>
        /// <param name="imageDataRegion"></param>
        /// <param name="saturabilityValue"></param>
        /// <param name="threshold"></param>
        /// <param name="number">大于阈值(thresholdValue * threshold)的像素个数</param>
        /// <returns></returns>
        private bool GetPixelNumber(
            ushort[] imageDataRegion,
            int saturabilityValue,
            double threshold,
            out int number
            )
        {
            number = 0;

            // Counts values strictly above saturabilityValue * threshold; 200 and 0.5 count values
            // of 101 and up.
            double thresholdValue = saturabilityValue * threshold;

            foreach (ushort imageData in imageDataRegion)
            {
                if (imageData > thresholdValue)
                {
                    number = number + 1;
                }
            }

            return true;
        }

        /// <summary>
        /// 获取矩形框内大于门限值的点数
        /// </summary>
        /// <param name="mLED">采用反片数</param>
        /// <param name="nLED">采用正片数</param>
        /// <param name="nWidth">矩形框的宽度</param>
        /// <param name="nHeight">矩形框的高度</param>
        /// <param name="imageDataRegion">矩形框内红、绿、蓝及灰度图像的像素信息</param>
        /// <param name="threshold">门限值大小</param>
        /// <returns></returns>
        private int GetPixelNumber(int mLED, int nLED, int nWidth, int nHeight, ushort[] imageDataRegion, double threshold)
        {

            // Splits the box into mLED/2 block rows and nLED/2 block columns, takes each block
            // maximum, averages the maxima, re-averages only those above 0.3 of that mean so dark
            // blocks do not lower the level, and counts every pixel of the box above that level
            // times threshold.
            int num = 0;
            int m = mLED / 2;
            int n = nLED / 2;
            int pix = 0;
            int pix_ID = 0;
            int x = 0;
            int y = 0;
            int x_Location = 0;
            int y_Location = 0;
            // Block sizes are rounded up so every block index stays below m*n; a 161-wide box with
            // n 32 gives blocks 6 wide.
            int detectRectwidth = (int)System.Math.Ceiling((double)nWidth / n);
            int detectRectHeight = (int)System.Math.Ceiling((double)nHeight / m);
            ushort[] Sig_Max = new ushort[m * n];

            for (int i = 0; i < nHeight; i++)
            {
                x = i / detectRectHeight;
                x_Location = i * nWidth;
                y_Location = x * n;
                for (int j = 0; j < nWidth; j++)
                {

                    pix = x_Location + j;
                    y = j / detectRectwidth;
                    /***************将区域分别对应到相应的区块内部，对每一个区块存储最大值******************/
                    pix_ID = y_Location + y;
                    if (imageDataRegion[pix] > Sig_Max[pix_ID])
                    {
                        Sig_Max[pix_ID] = imageDataRegion[pix];
                    }
                }
            }
            // 对每一个最大值计算平均亮度        
            double Whole_Average = 0;
            for (int k = 0; k < Sig_Max.Length; k++)
            {
                Whole_Average = Whole_Average + Sig_Max[k];
            }
            Whole_Average = Whole_Average / Sig_Max.Length;
            // 对整体平均亮度大于30%的值重新进行平均，考虑的是黑所在部分超过70%的情况下的阈值的均值（堵头在双拓展最容易导致不均匀，因为其临近色全黑）
            double Real_Average = 0;
            int num_loc = 0;
            for (int k = 0; k < Sig_Max.Length; k++)
            {
                if (Sig_Max[k] > 0.3 * Whole_Average)
                {
                    Real_Average = Real_Average + Sig_Max[k];
                    num_loc++;
                }
            }
            // If every block maximum is 0, num_loc is 0 and Real_Average becomes NaN; comparisons
            // with NaN are false, so an all-dark box counts 0.
            Real_Average = Real_Average / num_loc;//得到的是亮度大于30%的大块区域的平均亮度

            // 最后统计大于Ratio亮度的点数 其中的Ratio的值可以根据两点九默认为0.87 设计的红色与绿色的大点的亮度的比例差，从理论上说是正确的，但是实际效果欠佳，欠佳的原因还是样片采集不够。
            double Thresholdvalue = Real_Average * threshold;
            // Counts over the whole box, not per block; Real_Average 200 and threshold 0.87 count
            // values above 174.
            foreach (ushort imageData in imageDataRegion)
            {
                if (imageData > Thresholdvalue)
                {
                    num = num + 1;
                }
            }
            return num;
        }

        /// <summary>
        /// Finer grid than GetPixelNumber, mLED/8 block rows by nLED/8 block columns. Blocks whose
        /// maximum is below thresholdValue are dropped, and in the rest pixels above threshold
        /// times their own block maximum are counted; num is the total, Ratio comes from the
        /// busiest blocks, and the int return value is always 0.
        /// </summary>
        private int GetPixelNumber2(int mLED, int nLED, int nWidth, int nHeight, ushort[] imageDataRegion, double threshold, double thresholdValue,
        out int num, out double Ratio)
        {
            Ratio = 0;
            //这里将m换为1/4；n换为1/4了
            int m = mLED / 8; //同箱体反支数
            int n = nLED / 8; //同箱体正支数
            // mLED 32 and nLED 64 give a 4x8 grid, and an 800x400 box then gives blocks 100 wide
            // and 100 high.
            int detectRectwidth = (int)System.Math.Ceiling((double)nWidth / n);
            int detectRectHeight = (int)System.Math.Ceiling((double)nHeight / m);
            ushort[] Sig_Max = new ushort[m * n];
            int pix = 0;
            int pix_ID = 0;
            int x = 0;
            int y = 0;
            int x_Location = 0;
            int y_Location = 0;
            for (int i = 0; i < nHeight; i++)
            {
                x = i / detectRectHeight;
                x_Location = i * nWidth;
                y_Location = x * n;
                for (int j = 0; j < nWidth; j++)
                {

                    pix = x_Location + j;
                    y = j / detectRectwidth;
                    /***************将区域分别对应到相应的区块内部，对每一个区块存储最大值******************/
                    pix_ID = y_Location + y;
                    if (imageDataRegion[pix] > Sig_Max[pix_ID])
                    {
                        Sig_Max[pix_ID] = imageDataRegion[pix];
                    }
                }
            }
            //对得到的大值块和mLED*nLED的值进行二值化过滤
            for (int i = 0; i < Sig_Max.Length; i++)
            {
                // With thresholdValue at half the saturation value, 100 for a value of 200, a
                // block whose brightest pixel is 99 is zeroed and contributes nothing below.
                if (Sig_Max[i] < thresholdValue)
                {
                    Sig_Max[i] = 0;
                }
            }
            //统计单块中像素值大于此块最大值的ratio倍的总个数
            ushort[] num_single = new ushort[m * n];
            for (int i = 0; i < nHeight; i++)
            {
                x = i / detectRectHeight;
                x_Location = i * nWidth;
                y_Location = x * n;
                for (int j = 0; j < nWidth; j++)
                {
                    pix = x_Location + j;
                    y = j / detectRectwidth;
                    pix_ID = y_Location + y;
                    // Per-block counts are stored as ushort, whose range is 0..65535.
                    if ((Sig_Max[pix_ID] != 0) && (imageDataRegion[pix] > threshold * Sig_Max[pix_ID]))//将block中大于这个点Ratio比例的个数进行计数统计
                    {
                        num_single[pix_ID]++;
                    }
                }
            }
            // 统计大于Ratio亮度的点数 其中的Ratio的值可以根据两点九默认为0.87 设计的红色与绿色的大点的亮度的比例差，从理论上说是正确的，但是实际效果欠佳，欠佳的原因还是样片采集不够。
            num = 0;
            for (int i = 0; i < num_single.Length; i++)
            {
                num = num + num_single[i];
            }
            //统计单屏的大于亮点的比例  因为是采用的单屏的分屏算法，我们在整体的分屏时候采用已经将所有的及单屏的比例图做了平均，但是因为存在两点九的四周临近没有也可以认为接收的原因导致可能存在大于50%大于90%的比例情况
            Array.Sort(num_single);
            Array.Reverse(num_single);
            // Ratio is the mean count of the busiest seventh of blocks divided by the pixels per
            // block. Example: 16 blocks give 2; if they count 3000 and 2800 out of 100 x 75 px,
            // Ratio = 5800 / 15000 = 0.39. With fewer than 7 blocks, every block is averaged
            // instead, as in GetSaturabilityValue.
            int Conv_num = num_single.Length / 7;
            if (Conv_num == 0)
            {
                Conv_num = num_single.Length;
            }
            double num_each = 0;
            for (int i = 0; i < Conv_num; i++)
            {
                num_each = num_each + num_single[i];
            }
            Ratio = num_each / (detectRectwidth * detectRectHeight * Conv_num);
            Sig_Max = null;
            num_single = null;
            // Forces a full collection on every call.
            System.GC.Collect();
            return 0;
        }

        /// <summary>
        /// 根据点数计算成像面积
        /// </summary>
        /// <param name="num">获取矩形框内满足条件的频谱点数</param>
        /// <returns>成像面积的值，该值乘以50%为调节后的成像面度值</returns>
        private int GetImagingArea(int mLED, int nLED, int num)
        {
            // Integer pixels per LED: 5000 with 512 LEDs gives 9.
            return num / (mLED * nLED);
        }

        /// <summary>
        /// Piecewise-linear map: below min it scales through the origin with slope standardMin /
        /// min, and from min upward it follows the line through (min, standardMin) and (max,
        /// standardMax), continued past max. The two pieces meet at min, so the map is continuous,
        /// and the result is clamped to 0..1000.
        /// </summary>
        private float mapSaturabilityPercentage(float min, float max, float SaturabilityPercentage,float standardMin,float standardMax)
        {
            float a = 0.0f;
            float N = 0.0f;
            float k = 0.0f;
            float b = 0.0f;

            // N is fixed at 0, so the lower piece passes through the origin; min must not be 0.
            a = (standardMin - N) / (min - N);
            k = (standardMax - standardMin) / (max - min);
            b = standardMax - k * max;
            float final = 0.0f;
            // An input exactly at min uses the upper piece, which gives the same value.
            if (SaturabilityPercentage < min)
            {    
                final = a * SaturabilityPercentage + N;
            }
            else
            {
                final = k * SaturabilityPercentage + b;
            }

            if(final < 0)
            {
                final =0;
            }
            else if(final>1000)
            {
                final = 1000;
            }

            return final;
        }

        #endregion Private方法

        #endregion 方法
    }
}
