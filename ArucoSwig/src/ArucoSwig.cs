/*
 * Wraps raw native pointers in four opaque handle classes so managed code can hold them and pass
 * them back to native calls without reading what they point to. Each class stores one HandleRef.
 * The internal constructor fills it from an IntPtr, and the static getCPtr reads it back, turning
 * a null wrapper into a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_r_q_const__cv__Mat_r_int__int {
  /// <summary>
  /// Pairing the pointer with this wrapper keeps the wrapper alive while a platform invoke call
  /// that receives the HandleRef runs.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The boolean argument is never read.
  /// </summary>
  internal SWIGTYPE_p_f_r_q_const__cv__Mat_r_int__int(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_r_q_const__cv__Mat_r_int__int() {
    // Gives a zero pointer with no owning object, the same value getCPtr returns for a null
    // wrapper.
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_r_q_const__cv__Mat_r_int__int obj) {
    // A null wrapper becomes a zero pointer, so native code receives a null pointer instead of
    // this call throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class SWIGTYPE_p_cv__Mat {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_cv__Mat(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_cv__Mat() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_cv__Mat obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class SWIGTYPE_p_double {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_double(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_double() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_double obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class SWIGTYPE_p_CameraParameters {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_CameraParameters(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_CameraParameters() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_CameraParameters obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
