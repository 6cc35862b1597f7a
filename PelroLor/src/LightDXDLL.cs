/*
 * Declares static P/Invoke bindings into the native LightDXDLL.dll and holds no managed state of
 * its own. InitLightDX returns an opaque IntPtr, and every other import except the release call
 * takes it as its first argument, hLDX. A caller therefore creates that handle once and passes it
 * to the setup, preview, capture, image-enhancement, annotation and camera-control calls, then
 * hands it to RelaeseLightDX. Every import uses the Cdecl convention and binds by its method name,
 * so the DLL is loaded and each export is resolved only on its first call. A missing library or
 * export therefore shows up as an exception at that call, not at startup.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace PelroLor
{
    /// <summary>
    /// Has no fields, only static extern methods. No declaration sets EntryPoint, so each C# method
    /// name must match an exported symbol exactly; renaming a method here breaks its binding the
    /// first time it is called.
    /// </summary>
    class LightDXDLL
    {
        /// <summary>
        /// The returned IntPtr is never dereferenced on the managed side; it is only passed back as
        /// hLDX. IntPtr has no finalizer, so nothing frees the native object automatically, and the
        /// value must be passed explicitly to RelaeseLightDX.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr InitLightDX();

        /// <summary>
        /// Takes the handle from InitLightDX under the parameter name hand. The method name is the
        /// export name, so it has to keep exactly this spelling or the first call throws
        /// EntryPointNotFoundException.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RelaeseLightDX(IntPtr hand);

        /// <summary>
        /// Both arguments are raw IntPtr values passed unchanged, so a window handle such as a
        /// WinForms Control.Handle crosses as a plain number. Nothing on this side keeps the object
        /// that owns that handle alive.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetupParentWindow(IntPtr hLDX, IntPtr hand);

        /// <summary>
        /// The index and nPipes ints are pushed by value in this order; the int result is returned
        /// untouched and nothing here checks it.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetupVideo(IntPtr hLDX, int index, int nPipes);

        /// <summary>
        /// Same shape as AD_SetupVideo with a separate camera index and resolution index ahead of
        /// nPipes.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetupDShowVideo(IntPtr hLDX, int nCameraIndex, int nResIndex, int nPipes);

        /// <summary>
        /// CharSet.Unicode makes szVID and szPID cross as null-terminated UTF-16 copies that live
        /// only for the call; a null string arrives as a null pointer.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int AD_SelectDShowSrc(IntPtr hLDX, String szVID, String szPID, int nPipes, int nThCamera, int nResIndex);

        /// <summary>
        /// Both AD_SelectNICapSrc declarations resolve to the same export because neither sets
        /// EntryPoint. C# picks the overload by argument count at the call site, and under Cdecl
        /// the caller removes whatever it pushed.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SelectNICapSrc(IntPtr hLDX, int nVID, int nPID, int nPipes);

        /// <summary>
        /// The six-argument form adds nThCamera and nResIndex as trailing ints, in the same
        /// positions they take in AD_SelectDShowSrc.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SelectNICapSrc(IntPtr hLDX, int nVID, int nPID, int nPipes, int nThCamera, int nResIndex);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SelectACamera(IntPtr hLDX);

        /// <summary>
        /// The factor crosses as an 8-byte double by value.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetVideoDownsizeFactor(IntPtr hLDX, double dScaleDownFactor);

        /// <summary>
        /// With the out parameter the caller can pass an unassigned local, and the DLL writes the
        /// factor back through the pointer the marshaler supplies.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_GetVideoDownsizeFactor(IntPtr hLDX, out double dScaleDownFactor);

        /// <summary>
        /// This overload and the next one bind the same export. This one passes nParam by value,
        /// and the next passes the address of an int that the native side can write into. The
        /// overload chosen for a given nCmd therefore decides whether the DLL receives a number or
        /// a pointer in that slot.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_VideoLoopCommand(IntPtr hLDX, int nCmd, int nParam);
        /// <summary>
        /// Choose this overload when a command is expected to return a value through nParam; the
        /// local needs no initial value.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_VideoLoopCommand(IntPtr hLDX, int nCmd, out int nParam);
        /// <summary>
        /// StartPreview and StopPreview are separate exports that take only the handle. Nothing on
        /// the managed side records whether preview is running, so the caller has to pair the two
        /// calls.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StartPreview(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StopPreview(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int VideoFit(IntPtr hLDX);

        /// <summary>
        /// With no MarshalAs, the bool argument and the bool result are each marshaled as a 4-byte
        /// Win32 BOOL. Any nonzero native return reads as true.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetShowFps(IntPtr hLDX, bool bEnabled);

        /// <summary>
        /// No CharSet is set, so szFileName is converted to a null-terminated ANSI string in the
        /// current code page. Characters outside that code page may not survive the conversion,
        /// unlike the strings passed to the Unicode-marked imports.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TakePicture(IntPtr hLDX, String szFileName);

        /// <summary>
        /// The return is marshaled as a COM interface pointer wrapped in a runtime callable
        /// wrapper, so the picture lives until that wrapper is released or collected. Compiling
        /// this needs a reference to the stdole interop assembly.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern stdole.IPictureDisp TakePictureDisp(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetVideoColorMode(IntPtr hLDX, int nMode);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ShowSrcFilterPropertyPage(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetRotateFlip(IntPtr hLDX, int nValue);

        /// <summary>
        /// The angle goes as an 8-byte double and crColor as a 4-byte int, both by value.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetRotateCenter(IntPtr hLDX, double dRotateAngle, int crColor);

        /// <summary>
        /// With ref parameters the caller must initialize all six variables before the call. Each
        /// is passed as a pointer that the DLL can read and overwrite, unlike the out parameters of
        /// AD_GetRcVideo, which need no starting values.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_GetMaskRect(IntPtr hLDX, ref double dLeft, ref double dTop, ref double dRight, ref double dBottom,
                                                ref int crColor, ref double dAlpha);
        /// <summary>
        /// Mirrors AD_GetMaskRect with every value passed by value, so the getter's results can be
        /// fed straight back in.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetMaskRect(IntPtr hLDX, double dLeft, double dTop, double dRight, double dBottom,
                                                int crColor, double dAlpha);

        /// <summary>
        /// These ints are passed by ref, so the four locals must be assigned before the call even
        /// if the DLL only writes them.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_GetRcDst(IntPtr hLDX, ref int dLeft, ref int dTop, ref int dRight, ref int dBottom);

        /// <summary>
        /// Same ref-int layout as AD_GetRcDst, in left, top, right, bottom order.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_GetRcSrc(IntPtr hLDX, ref int dLeft, ref int dTop, ref int dRight, ref int dBottom);

        /// <summary>
        /// Uses out rather than ref, so the caller can pass four unassigned locals; otherwise it
        /// has the same pointer-per-edge layout as the two calls above.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_GetRcVideo(IntPtr hLDX, out int dLeft, out int dTop, out int dRight, out int dBottom);

        /// <summary>
        /// Double counterpart of AD_GetRcDst, with ref semantics: the locals must be initialized
        /// first.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_GetDstRect(IntPtr hLDX, ref double dLeft, ref double dTop, ref double dRight, ref double dBottom);

        /// <summary>
        /// Pushes four doubles by value in left, top, right, bottom order; swapping them here
        /// silently changes which edge the DLL receives.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetDstRect(IntPtr hLDX, double dLeft, double dTop, double dRight, double dBottom);

        /// <summary>
        /// Source-rectangle getter with the same ref-double layout as AD_GetDstRect.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_GetSrcRect(IntPtr hLDX, ref double dLeft, ref double dTop, ref double dRight, ref double dBottom);

        /// <summary>
        /// Setter matching AD_GetSrcRect, taking four doubles by value.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetSrcRect(IntPtr hLDX, double dLeft, double dTop, double dRight, double dBottom);

        /// <summary>
        /// Any waiting happens inside the native call on the caller's thread, so calling this from
        /// a UI thread stalls message processing until it returns. The result is a 4-byte BOOL.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_WaitForNextPipeEvent(IntPtr hLDX, int nTimeout);

        /// <summary>
        /// fx and fy cross as 4-byte floats; a double passed here needs an explicit cast.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCameraFOV(IntPtr hLDX, float fx, float fy);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetTargetDPI(IntPtr hLDX, float fDPI);

        /// <summary>
        /// Both floats are passed by ref, so they must be initialized before the call; the DLL can
        /// write new values through them.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetDPI(IntPtr hLDX, ref float pfnWidth, ref float pfnHeight);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetDPIMode(IntPtr hLDX, int nDPIMode);

        /// <summary>
        /// The result is read as a 16-bit Int16 rather than the 32-bit int most imports here
        /// return.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int16 AD_DEBUG_SetDebugLevel(IntPtr hLDX, int nLevel);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDeskewEnable(IntPtr hLDX, bool bEnable);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetDeskewMethod(IntPtr hLDX, long nDeskewMethod);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_ShowImageEnhancePropertyPage(IntPtr hLDX);

        /// <summary>
        /// The returned IntPtr is passed through untouched; nothing here wraps it or ties its
        /// lifetime to the LightDX handle.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AD_GetVideoWindow(IntPtr hLDX);

        /// <summary>
        /// The StringBuilder is marshaled as a writable UTF-16 buffer sized from its Capacity, and
        /// text up to the first null character is copied back after the call. No buffer length is
        /// passed, so the caller must give the StringBuilder enough capacity for whatever the DLL
        /// writes. count returns through out.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool ListAllCamerasByOrderW(IntPtr hLDX, StringBuilder pBuffer, out int count);

        /// <summary>
        /// Also declared with CharSet.Unicode, so this export receives a UTF-16 buffer despite
        /// having no W suffix; it binds a separately named export from the one above.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool ListAllCamerasByOrder(IntPtr hLDX, StringBuilder pBuffer, out int count);
        // SelectAResFormat(LDX)
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SelectAResFormat(IntPtr hLDX);

        // SelectSourceFormatByOrder
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SelectSourceFormatByOrder(IntPtr hLDX, int nth, bool bIsCaptureBin);

        // ListAllSourceFormatByOrderW
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl,CharSet=CharSet.Unicode)]
        public static extern bool ListAllSourceFormatByOrderW(IntPtr hLDX, int bIsCaptureBin, StringBuilder pBuffer, out int count);

        /// <summary>
        /// The bool becomes a 4-byte BOOL, and nColorSpaceIndicator goes as an int by value.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetEnableColorSpaceEnhancement(IntPtr hLDX, bool Enable, int nColorSpaceIndicator);

        /// <summary>
        /// ref bool passes a pointer to a 4-byte BOOL, so the caller's bool and int must both be
        /// initialized before the call.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_GetEnableColorSpaceEnhancement(IntPtr hLDX, ref bool Enable, ref int nColorSpaceIndicator);

        /// <summary>
        /// Setter with a BOOL argument and a BOOL result; AD_GetColorCorrectionEnabled returns the
        /// flag directly instead of through a parameter.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetColorCorrectionEnabled(IntPtr hLDX, bool Enable);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_GetColorCorrectionEnabled(IntPtr hLDX);


        /// <summary>
        /// The ten scalar settings are pushed in exactly the declared order, so reordering
        /// parameters here silently changes which value the DLL reads for each setting. Byte[] is
        /// blittable, so lookup is pinned and passed as a pointer to its first element with no
        /// length. A null array arrives as a null pointer.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetImageEnhance(IntPtr hLDX, bool enhance,
            int hue, int saturate, float contrast, int gain, float gamma,
            int sharp, float sharpScale, int smooth, float smoothSigma, Byte[] lookup);

        /// <summary>
        /// Every scalar is passed by ref and must be initialized first. Because lookup is pinned
        /// rather than copied, anything the DLL writes into it is visible in the managed array
        /// after return, even without an [Out] attribute.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_GetImageEnhance(IntPtr hLDX, ref bool enhance,
                ref int hue, ref int saturate, ref float contrast, ref int gain, ref float gamma,
                ref int sharp, ref float sharpScale, ref int smooth, ref float smoothSigma, Byte[] lookup);

        /// <summary>
        /// The Still variants carry only the sharpen and smooth values, as ref int and ref float
        /// pairs.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_GetImageEnhanceStill(IntPtr hLDX,
                ref int sharpStill, ref float sharpScaleStill, ref int smoothStill, ref float smoothSigmaStill);

        /// <summary>
        /// By-value counterpart of AD_GetImageEnhanceStill, taking its four values in the same
        /// order.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetImageEnhanceStill(IntPtr hLDX,
                int sharpStill, float sharpScaleStill, int smoothStill, float smoothSigmaStill);

        /// <summary>
        /// From here through AD_GetImageEnhanceMedianStill, each filter has a live form and a Still
        /// form, and each setter has a matching getter. Every one takes a bool marshaled as a
        /// 4-byte BOOL plus a single int, by value in setters and by ref in getters.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetImageEnhanceBilateral(IntPtr hLDX, bool enable,
            int nSigmaBilateral);

        /// <summary>
        /// Both ref arguments must hold values before the call; the DLL writes the current state
        /// back through them.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_GetImageEnhanceBilateral(IntPtr hLDX, ref bool enable,
            ref int nSigmaBilateral);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetImageEnhanceBilateralStill(IntPtr hLDX, bool enable,
            int nSigmaBilateralStill);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_GetImageEnhanceBilateralStill(IntPtr hLDX, ref bool enable,
            ref int nSigmaBilateralStill);

        /// <summary>
        /// Same pattern as the bilateral pair, with nKernelMedian as the single int setting.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetImageEnhanceMedian(IntPtr hLDX, bool enable,
            int nKernelMedian);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_GetImageEnhanceMedian(IntPtr hLDX, ref bool enable,
            ref int nKernelMedian);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetImageEnhanceMedianStill(IntPtr hLDX, bool enable,
            int nKernelMedianStill);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_GetImageEnhanceMedianStill(IntPtr hLDX, ref bool enable,
            ref int nKernelMedianStill);

        /// <summary>
        /// Takes only the handle and returns the device type as a plain int.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_NICAP_GetDeviceType(IntPtr hLDX);

        /// <summary>
        /// The float array is pinned and passed as a pointer with no element count, so this
        /// declaration does not check the array's length.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetColorCorrectionMatrix(IntPtr hLDX, float[] pCCM);

        /// <summary>
        /// Turns the transform on or off separately from AD_SetPerspectiveTransformParam, which
        /// only supplies the corner values.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetPerspectiveTransform(IntPtr hLDX, bool enable);

        /// <summary>
        /// Eight 4-byte floats are pushed by value in A, B, C, D order with X before Y for each
        /// point.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_SetPerspectiveTransformParam(IntPtr hLDX, float nAX, float nAY, float nBX, float nBY, float nCX, float nCY, float nDX, float nDY);

        /// <summary>
        /// The threshold and shade-removal window setters below each take one int by value and
        /// return an int.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetThresholdLow(IntPtr hLDX, int value);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetThresholdHigh(IntPtr hLDX, int value);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetShadeRemovalWindowX(IntPtr hLDX, int value);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetShadeRemovalWindowY(IntPtr hLDX, int value);

        /// <summary>
        /// Unlike its neighbours, this setter takes a 4-byte float.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCopierClean(IntPtr hLDX, float value);

        /// <summary>
        /// SetBinarizationMethod and GetBinarizationMethod pass the method as an int: an argument
        /// to the setter, the return value of the getter.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetBinarizationMethod(IntPtr hLDX, int nMethod);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetBinarizationMethod(IntPtr hLDX);

        /// <summary>
        /// The out UInt32 values are written through pointers, so the caller can pass unassigned
        /// locals.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_GetCurrentVIDPID(IntPtr hLDX, out UInt32 nVID, out UInt32 nPID);

        /// <summary>
        /// The setter returns an int while the matching getter returns a 4-byte BOOL.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetEnableVideoSilence(IntPtr hLDX, bool bEnable);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool AD_GetEnableVideoSilence(IntPtr hLDX);

        /// <summary>
        /// Returns the rate as an 8-byte double.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double GetCurrentFrameRate(IntPtr hLDX);

        /// <summary>
        /// The annotation imports that follow all take the handle first, and most return an int.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetEnableGrabWithAnnotation(IntPtr hLDX, bool bEnableGrabWithAnnotation);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetEnableAnnotate(IntPtr hLDX, bool bEnableAnnotation);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetMode(IntPtr hLDX, int nMode);

        /// <summary>
        /// nShape and nColor are declared double, so they are pushed as 8-byte floating values. An
        /// int passed from C# is converted implicitly before the call.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_AddDrawRect(IntPtr hLDX,
            double dLeft, double dTop, double dRight, double dBottom,
            double nShape,
            double nColor);

        /// <summary>
        /// CharSet.Unicode sends szText as a null-terminated UTF-16 copy for the duration of the
        /// call.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl,CharSet=CharSet.Unicode)]
        public static extern int AD_ANNOTATE_SetDrawTextW(IntPtr hLDX, String szText);

        /// <summary>
        /// AD_ANNOTATE_BeginPolyoline, AD_ANNOTATE_AddPolylineVertex and AD_ANNOTATE_EndPolyline
        /// are three separate exports. Any state that links the vertices into one shape lives
        /// behind the native handle, not in this class.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_BeginPolyoline(IntPtr hLDX);

        /// <summary>
        /// Each vertex goes as two 4-byte floats by value.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_AddPolylineVertex(IntPtr hLDX, float fx, float fy);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_EndPolyline(IntPtr hLDX, int nShape);

        /// <summary>
        /// The four out ints need no initial values; the DLL writes the rectangle back through
        /// them.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_GetRectSelectedDrawRectangle(IntPtr hLDX, out int nLeft, out int nTop, out int nRight, out int nBottom);

        /// <summary>
        /// dX and dY go as doubles by value.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetSelectedDrawRect(IntPtr hLDX, double dX, double dY);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_MoveSelectedDrawRect(IntPtr hLDX, double dCenterX, double dCenterY);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetFixedMarkSizeX(IntPtr hLDX, double dFixedMarkSizeX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetFixedMarkSizeY(IntPtr hLDX, double dFixedMarkSizeY);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_DeleteSelectedDrawRect(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetMarkOpaque(IntPtr hLDX, int nMarkOpaque);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetPenThickness(IntPtr hLDX, int nPenThickness);

        /// <summary>
        /// AD_ANNOTATE_SetScaling and AD_ANNOTATE_GetScaling pass the X and Y factors as doubles,
        /// by value in the setter and by out in the getter.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetScaling(IntPtr hLDX, double dScaleX, double dScaleY);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_GetScaling(IntPtr hLDX, out double dScaleX, out double dScaleY);

        /// <summary>
        /// Shift uses the same by-value setter and out getter pattern as scaling.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetShift(IntPtr hLDX, double dShiftX, double dShiftY);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_GetShift(IntPtr hLDX, out double dShiftX, out double dShiftY);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetRotateFlipType(IntPtr hLDX, int nRotateFlipType);

        /// <summary>
        /// The eight ints are pushed by value in the declared order, followed by pPicture, which is
        /// marshaled as a COM interface pointer; a null reference crosses as a null pointer.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetBrushAttributes(IntPtr hLDX, int nSelectionBrush, int nBrushType, int nColor1, int nOpaque1, int nColor2, int nOpaque2, int nHatchType, int nAngle, stdole.IPictureDisp pPicture);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetFitMode(IntPtr hLDX, int fitMode);

        /// <summary>
        /// nMode is declared float, so all five values cross as 4-byte floats.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetROIFloat(IntPtr hLDX, float fLeft, float fTop, float fRight, float fBottom, float nMode);

        /// <summary>
        /// Five out floats, so the caller can pass unassigned locals.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_GetROIFloat(IntPtr hLDX, out float fLeft, out float fTop, out float fRight, out float fBottom, out float nMode);

        /// <summary>
        /// No CharSet is set, so IfFaceName crosses as an ANSI string, unlike the UTF-16 text sent
        /// by AD_ANNOTATE_SetDrawTextW. The three byte flags go by value and the Int32 values go as
        /// 4-byte ints.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetMarkTextLogfont(IntPtr hLDX, String IfFaceName, Int32 IfHeight, byte ifItalic, byte IfStrikeOut, byte IfUnderLine, Int32 IfWeight, int nTextAlignmentH, int nTextAlignmentV);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetFontColor(IntPtr hLDX, int nFontColor);

        /// <summary>
        /// The bool goes as a 4-byte BOOL; the return is an int.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_SetDisableMouseInteraction(IntPtr hLDX, bool bDisableMouseInteraction);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_ANNOTATE_ZoomSelectedDrawRect(IntPtr hLDX, double dLeft, double dTop, double dRight, double dBottom);

        /// <summary>
        /// From SetContrast through GetSaturation, each setter takes an int level and returns a
        /// BOOL, and each getter returns the level itself as a plain int.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetContrast(IntPtr hLDX, int nLevel);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetContrast(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetAECLevel(IntPtr hLDX, int nLevel);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetAECLevel(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetSharpnessLevel(IntPtr hLDX, int nLevel);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetSharpnessLevel(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDeNoiseLevel(IntPtr hLDX, int nLevel);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDeNoiseLevel(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetBrightness(IntPtr hLDX, int nLevel);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetBrightness(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetSaturation(IntPtr hLDX, int nLevel);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetSaturation(IntPtr hLDX);

        /// <summary>
        /// SetAEC and GetAEC both use BOOL on the native side, so the getter's nonzero result reads
        /// as true.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetAEC(IntPtr hLDX, bool bEnable);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetAEC(IntPtr hLDX);

        /// <summary>
        /// SetExposure and GetExposure pass the exposure as an int, and the setter returns an int
        /// instead of a BOOL.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetExposure(IntPtr hLDX, int nExp);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetExposure(IntPtr hLDX);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetAGC(IntPtr hLDX, bool bEnable);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetAGC(IntPtr hLDX);

        /// <summary>
        /// The gain goes in and comes back as an 8-byte double, while the setter's status is an
        /// int.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetGain(IntPtr hLDX, double dGain);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern double GetGain(IntPtr hLDX);

        /// <summary>
        /// SetAWB and GetAWB follow the same BOOL-in, BOOL-out pattern as SetAEC and GetAEC.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetAWB(IntPtr hLDX, bool bEnable);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetAWB(IntPtr hLDX);

        /// <summary>
        /// SetThreeSensity and GetThreeSensity pass the level as an int in both directions.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetThreeSensity(IntPtr hLDX, int nLEVEL);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetThreeSensity(IntPtr hLDX);

        /// <summary>
        /// Takes only the handle and returns a 4-byte BOOL.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsNICapUSB(IntPtr hLDX);

        /// <summary>
        /// hWnd is passed as a raw IntPtr; nothing here keeps the window that owns it alive.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_NOTIFY_SetUpNotifyWindow(IntPtr hLDX, IntPtr hWnd);

        /// <summary>
        /// A BOOL switch, with AD_SetAdvancedCamCtrlMode and the two parameter calls below
        /// providing the int settings.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetEnableAdvancedCamCtrl(IntPtr hLDX, bool bEnableAdvancedCamCtrl);

        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetAdvancedCamCtrlMode(IntPtr hLDX, int AdvancedCamCtrlMode);

        /// <summary>
        /// Three ints by value, in the order given.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetAdvancedCamCtrlMode02Param(IntPtr hLDX, int nCellsPerSide, int nVideoChangeLowThresh, int nVideoChangeHighThresh);

        /// <summary>
        /// Two ints by value, in the order given.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AD_SetAdvancedCamCtrlMode04Param(IntPtr hLDX, int nMinStillRunLen, int nMinMotionRunLen);

        /// <summary>
        /// Takes the hint as an int and returns a 4-byte BOOL.
        /// </summary>
        [DllImport("LightDXDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetDeskewHint(IntPtr hLDX, int nDeskewHint);
    }
}
