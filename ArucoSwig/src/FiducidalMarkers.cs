/*
 * Exposes native marker and board-image routines as static methods. Each method passes its
 * arguments to arucoPINVOKE, wraps any returned Mat pointer with ownership true for the caller,
 * and rethrows exceptions left pending by the native side. The instance part holds only a handle
 * and an ownership flag, used just by getCPtr and Dispose, with the same construct, Dispose and
 * finalizer pattern as CameraParameters. Each overload that drops trailing arguments calls its own
 * native entry point rather than forwarding to the fuller overload.
 */
using System;
using System.Runtime.InteropServices;

public class FiducidalMarkers : IDisposable {
  /// <summary>
  /// Native pointer for the instance; the static methods below never touch it.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// Only when this is true does Dispose call delete_FiducidalMarkers.
  /// </summary>
  protected bool swigCMemOwn;

  internal FiducidalMarkers(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null argument maps to a zero handle, so callers can pass null through without a check here.
  /// </summary>
  internal static HandleRef getCPtr(FiducidalMarkers obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  /// <summary>
  /// Runs only when Dispose was never called, because Dispose suppresses finalization.
  /// </summary>
  ~FiducidalMarkers() {
    Dispose();
  }

  public virtual void Dispose() {
    // Ownership is cleared before the delete and the handle is zeroed after it, so a repeated or
    // racing call skips the native delete.
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          arucoPINVOKE.delete_FiducidalMarkers(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public static SWIGTYPE_p_cv__Mat createMarkerImage(int id, int size) {
    // id and size are not validated here; any native failure is recorded and rethrown below as a
    // managed exception.
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_createMarkerImage(id, size), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static int detect(SWIGTYPE_p_cv__Mat arg0, SWIGTYPE_p_int nRotations) {
    // nRotations is passed as a native int pointer rather than a managed ref, so whatever value it
    // carries lives in native memory.
    int ret = arucoPINVOKE.FiducidalMarkers_detect(SWIGTYPE_p_cv__Mat.getCPtr(arg0), SWIGTYPE_p_int.getCPtr(nRotations));
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static SWIGTYPE_p_cv__Mat getMarkerMat(int id) {
    // The returned Mat wrapper owns its native object, like every Mat returned in this class.
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_getMarkerMat(id), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static SWIGTYPE_p_cv__Mat createBoardImage(SWIGTYPE_p_cv__Size gridSize, int MarkerSize, int MarkerDistance, SWIGTYPE_p_BoardConfiguration TInfo, SWIGTYPE_p_std__vectorT_int_t excludedIds) {
    // Passing null excludedIds sends a zero handle through getCPtr, which is a different native
    // call from the four-argument overload.
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_createBoardImage__SWIG_0(SWIGTYPE_p_cv__Size.getCPtr(gridSize), MarkerSize, MarkerDistance, SWIGTYPE_p_BoardConfiguration.getCPtr(TInfo), SWIGTYPE_p_std__vectorT_int_t.getCPtr(excludedIds)), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static SWIGTYPE_p_cv__Mat createBoardImage(SWIGTYPE_p_cv__Size gridSize, int MarkerSize, int MarkerDistance, SWIGTYPE_p_BoardConfiguration TInfo) {
    // Omits excludedIds by calling a separate native entry point instead of passing null.
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_createBoardImage__SWIG_1(SWIGTYPE_p_cv__Size.getCPtr(gridSize), MarkerSize, MarkerDistance, SWIGTYPE_p_BoardConfiguration.getCPtr(TInfo)), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static SWIGTYPE_p_cv__Mat createBoardImage_ChessBoard(SWIGTYPE_p_cv__Size gridSize, int MarkerSize, SWIGTYPE_p_BoardConfiguration TInfo, bool setDataCentered, SWIGTYPE_p_std__vectorT_int_t excludedIds) {
    // setDataCentered and excludedIds are passed straight through; ownership and error handling
    // match createBoardImage.
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_createBoardImage_ChessBoard__SWIG_0(SWIGTYPE_p_cv__Size.getCPtr(gridSize), MarkerSize, SWIGTYPE_p_BoardConfiguration.getCPtr(TInfo), setDataCentered, SWIGTYPE_p_std__vectorT_int_t.getCPtr(excludedIds)), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static SWIGTYPE_p_cv__Mat createBoardImage_ChessBoard(SWIGTYPE_p_cv__Size gridSize, int MarkerSize, SWIGTYPE_p_BoardConfiguration TInfo, bool setDataCentered) {
    // Omits excludedIds; the next overload also omits setDataCentered, each through its own entry
    // point.
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_createBoardImage_ChessBoard__SWIG_1(SWIGTYPE_p_cv__Size.getCPtr(gridSize), MarkerSize, SWIGTYPE_p_BoardConfiguration.getCPtr(TInfo), setDataCentered), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static SWIGTYPE_p_cv__Mat createBoardImage_ChessBoard(SWIGTYPE_p_cv__Size gridSize, int MarkerSize, SWIGTYPE_p_BoardConfiguration TInfo) {
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_createBoardImage_ChessBoard__SWIG_2(SWIGTYPE_p_cv__Size.getCPtr(gridSize), MarkerSize, SWIGTYPE_p_BoardConfiguration.getCPtr(TInfo)), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static SWIGTYPE_p_cv__Mat createBoardImage_Frame(SWIGTYPE_p_cv__Size gridSize, int MarkerSize, int MarkerDistance, SWIGTYPE_p_BoardConfiguration TInfo, bool setDataCentered, SWIGTYPE_p_std__vectorT_int_t excludedIds) {
    // Takes MarkerDistance as createBoardImage does, which the chessboard variant does not, plus
    // setDataCentered and excludedIds.
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_createBoardImage_Frame__SWIG_0(SWIGTYPE_p_cv__Size.getCPtr(gridSize), MarkerSize, MarkerDistance, SWIGTYPE_p_BoardConfiguration.getCPtr(TInfo), setDataCentered, SWIGTYPE_p_std__vectorT_int_t.getCPtr(excludedIds)), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static SWIGTYPE_p_cv__Mat createBoardImage_Frame(SWIGTYPE_p_cv__Size gridSize, int MarkerSize, int MarkerDistance, SWIGTYPE_p_BoardConfiguration TInfo, bool setDataCentered) {
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_createBoardImage_Frame__SWIG_1(SWIGTYPE_p_cv__Size.getCPtr(gridSize), MarkerSize, MarkerDistance, SWIGTYPE_p_BoardConfiguration.getCPtr(TInfo), setDataCentered), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public static SWIGTYPE_p_cv__Mat createBoardImage_Frame(SWIGTYPE_p_cv__Size gridSize, int MarkerSize, int MarkerDistance, SWIGTYPE_p_BoardConfiguration TInfo) {
    // Shortest frame overload, with neither setDataCentered nor excludedIds.
    SWIGTYPE_p_cv__Mat ret = new SWIGTYPE_p_cv__Mat(arucoPINVOKE.FiducidalMarkers_createBoardImage_Frame__SWIG_2(SWIGTYPE_p_cv__Size.getCPtr(gridSize), MarkerSize, MarkerDistance, SWIGTYPE_p_BoardConfiguration.getCPtr(TInfo)), true);
    if (arucoPINVOKE.SWIGPendingException.Pending) throw arucoPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  /// <summary>
  /// Every other public member is static, so this instance holds nothing but its owned native
  /// handle.
  /// </summary>
  public FiducidalMarkers() : this(arucoPINVOKE.new_FiducidalMarkers(), true) {
  }

}
