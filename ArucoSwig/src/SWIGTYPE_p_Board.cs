/*
 * Wraps an opaque native pointer in a HandleRef that is handed to native calls through getCPtr.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_Board {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_Board(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_Board() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  /// <summary>
  /// A null wrapper maps to a zero pointer rather than throwing.
  /// </summary>
  internal static HandleRef getCPtr(SWIGTYPE_p_Board obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}
