/*
 * Wraps a native camera-parameters object in a managed class. Each member passes its handle
 * through arucoPINVOKE to a native entry point. Every member except isValid then rethrows any
 * exception the native side left pending. The handle and the ownership flag are set once, by the
 * internal constructor, and every public constructor gets a new native pointer and passes
 * ownership true. Dispose, whether called directly or by the finalizer, replaces the handle with a
 * zero one, so later members pass that zero handle to native code.
 */
using System;
using System.Runtime.InteropServices;

public class CameraParameters : IDisposable {
  /// <summary>
  /// The native pointer is held in a HandleRef so this wrapper stays reachable for as long as any
  /// native call it is passed to is running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper is responsible for the native object; only then does Dispose call the
  /// native delete.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// With cMemoryOwn false the wrapper is only a view over a native object, and Dispose just
  /// forgets the pointer without calling delete.
  /// </summary>
  internal CameraParameters(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Lets other wrappers pass this object to native calls; a null argument becomes a zero handle
  /// instead of throwing a NullReferenceException here.
  /// </summary>
  internal static HandleRef getCPtr(CameraParameters obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only if Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~CameraParameters() {
    Dispose();
  }

  public virtual void Dispose() {
    // The lock serializes concurrent Dispose calls. The ownership flag is cleared before the
    // delete and the handle is zeroed after it, so a second call skips both steps: calling Dispose
    // twice deletes once.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          arucoPINVOKE.delete_CameraParameters(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Reached even when the handle was already zero, so a disposed object is never queued for
      // finalization.
      GC.SuppressFinalize(this);
    }
  }

  public SWIGTYPE_p_cv__Mat CameraMatrix {
    set {
      arucoPINVOKE.CameraParameters_CameraMatrix_set(swigCPtr, SWIGTYPE_p_cv__Mat.getCPtr(value));
      // The native call does not throw into managed code; a failure is recorded, then rethrown
      // here as a managed exception, the same check nearly every member below repeats.
      if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The returned pointer is wrapped with ownership true, so the caller's Mat wrapper, not this
      // object, is responsible for that native object.
      SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.CameraParameters_CameraMatrix_get(swigCPtr), true);
      if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SWIGTYPE_p_cv__Mat Distorsion {
    set {
      arucoPINVOKE.CameraParameters_Distorsion_set(swigCPtr, SWIGTYPE_p_cv__Mat.getCPtr(value));
      if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.CameraParameters_Distorsion_get(swigCPtr), true);
      if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SWIGTYPE_p_cv__Size CamSize {
    set {
      arucoPINVOKE.CameraParameters_CamSize_set(swigCPtr, SWIGTYPE_p_cv__Size.getCPtr(value));
      if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      SWIGTYPE_p_cv__Size ret = new SWIGTYPE_p_cv__Size(arucoPINVOKE.CameraParameters_CamSize_get(swigCPtr), true);
      if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The new native object is owned, so Dispose or the finalizer deletes it.
  /// </summary>
  public CameraParameters() : this(arucoPINVOKE.new_CameraParameters__SWIG_0(), true) {
  }

  /// <summary>
  /// The matrix, distortion coefficients and size are passed as native handles, and a null argument
  /// becomes a zero handle through getCPtr.
  /// </summary>
  public CameraParameters(SWIGTYPE_p_cv__Mat cameraMatrix, SWIGTYPE_p_cv__Mat distorsionCoeff, SWIGTYPE_p_cv__Size size) : this(arucoPINVOKE.new_CameraParameters__SWIG_1(SWIGTYPE_p_cv__Mat.getCPtr(cameraMatrix), SWIGTYPE_p_cv__Mat.getCPtr(distorsionCoeff), SWIGTYPE_p_cv__Size.getCPtr(size)), true) {
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  public void setParams(SWIGTYPE_p_cv__Mat cameraMatrix, SWIGTYPE_p_cv__Mat distorsionCoeff, SWIGTYPE_p_cv__Size size) {
    arucoPINVOKE.CameraParameters_setParams(swigCPtr, SWIGTYPE_p_cv__Mat.getCPtr(cameraMatrix), SWIGTYPE_p_cv__Mat.getCPtr(distorsionCoeff), SWIGTYPE_p_cv__Size.getCPtr(size));
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The pointer returned for the copy is owned by the new wrapper, so disposing CI does not
  /// dispose the result.
  /// </summary>
  public CameraParameters(CameraParameters CI) : this(arucoPINVOKE.new_CameraParameters__SWIG_2(CameraParameters.getCPtr(CI)), true) {
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Unlike the other members, no pending-exception check follows this call, so the native result
  /// is returned as is.
  /// </summary>
  public bool isValid() {
    bool ret = arucoPINVOKE.CameraParameters_isValid(swigCPtr);
    return ret;
  }

  public void readFromFile(string path) {
    arucoPINVOKE.CameraParameters_readFromFile(swigCPtr, path);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// inXML is passed straight through; the one-argument overload calls a separate native entry
  /// point without it.
  /// </summary>
  public void saveToFile(string path, bool inXML) {
    arucoPINVOKE.CameraParameters_saveToFile__SWIG_0(swigCPtr, path, inXML);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  public void saveToFile(string path) {
    arucoPINVOKE.CameraParameters_saveToFile__SWIG_1(swigCPtr, path);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  public void readFromXMLFile(string filePath) {
    arucoPINVOKE.CameraParameters_readFromXMLFile(swigCPtr, filePath);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  public void resize(SWIGTYPE_p_cv__Size size) {
    arucoPINVOKE.CameraParameters_resize(swigCPtr, SWIGTYPE_p_cv__Size.getCPtr(size));
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Static, so it uses only the two given Mats and no camera object; the returned Point3f wrapper
  /// owns its native object.
  /// </summary>
  public static SWIGTYPE_p_cv__Point3f getCameraLocation(SWIGTYPE_p_cv__Mat Rvec, SWIGTYPE_p_cv__Mat Tvec) {
    SWIGTYPE_p_cv__Point3f ret = new SWIGTYPE_p_cv__Point3f(arucoPINVOKE.CameraParameters_getCameraLocation(SWIGTYPE_p_cv__Mat.getCPtr(Rvec), SWIGTYPE_p_cv__Mat.getCPtr(Tvec)), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void glGetProjectionMatrix(SWIGTYPE_p_cv__Size orgImgSize, SWIGTYPE_p_cv__Size size, SWIGTYPE_p_double proj_matrix, double gnear, double gfar, bool invert) {
    // proj_matrix is a raw native double pointer, so the managed side checks neither its size nor
    // whether it is null.
    arucoPINVOKE.CameraParameters_glGetProjectionMatrix__SWIG_0(swigCPtr, SWIGTYPE_p_cv__Size.getCPtr(orgImgSize), SWIGTYPE_p_cv__Size.getCPtr(size), SWIGTYPE_p_double.getCPtr(proj_matrix), gnear, gfar, invert);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  public void glGetProjectionMatrix(SWIGTYPE_p_cv__Size orgImgSize, SWIGTYPE_p_cv__Size size, SWIGTYPE_p_double proj_matrix, double gnear, double gfar) {
    // Each overload maps to its own native entry point rather than forwarding to the fuller one
    // with a default invert.
    arucoPINVOKE.CameraParameters_glGetProjectionMatrix__SWIG_1(swigCPtr, SWIGTYPE_p_cv__Size.getCPtr(orgImgSize), SWIGTYPE_p_cv__Size.getCPtr(size), SWIGTYPE_p_double.getCPtr(proj_matrix), gnear, gfar);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  public void OgreGetProjectionMatrix(SWIGTYPE_p_cv__Size orgImgSize, SWIGTYPE_p_cv__Size size, SWIGTYPE_p_double proj_matrix, double gnear, double gfar, bool invert) {
    // Mirrors glGetProjectionMatrix in parameters and error handling, but through separate native
    // entry points.
    arucoPINVOKE.CameraParameters_OgreGetProjectionMatrix__SWIG_0(swigCPtr, SWIGTYPE_p_cv__Size.getCPtr(orgImgSize), SWIGTYPE_p_cv__Size.getCPtr(size), SWIGTYPE_p_double.getCPtr(proj_matrix), gnear, gfar, invert);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

  public void OgreGetProjectionMatrix(SWIGTYPE_p_cv__Size orgImgSize, SWIGTYPE_p_cv__Size size, SWIGTYPE_p_double proj_matrix, double gnear, double gfar) {
    arucoPINVOKE.CameraParameters_OgreGetProjectionMatrix__SWIG_1(swigCPtr, SWIGTYPE_p_cv__Size.getCPtr(orgImgSize), SWIGTYPE_p_cv__Size.getCPtr(size), SWIGTYPE_p_double.getCPtr(proj_matrix), gnear, gfar);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
  }

}
