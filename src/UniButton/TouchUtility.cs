using UnityEngine;


namespace UniButton
{
  public class TouchUtility
  {
    private static bool deactivateMultiTouch = false;


    #region Properties

    /// <summary>
    /// Multi-touch counts as on only when Unity has it enabled and the local deactivateMultiTouch
    /// switch is off.
    /// </summary>
    public static bool MultiTouchEnabled
    {
      get { return Input.multiTouchEnabled && (!deactivateMultiTouch); }
    }

    #endregion


    public static bool TryGetTouchByFingerId (int a_iFingerId, out Touch a_rTouch)
    {
      // When no touch has this finger id, the out value stays a default Touch and false is
      // returned.
      a_rTouch = new Touch ();

      foreach (Touch tTouch in Input.touches)
	if (tTouch.fingerId == a_iFingerId)
	  {
	    a_rTouch = tTouch;	// On recupere le pointeur touche
	    return true;	// Et return true pour indiquer que l'on a trouve le pointeur
	  }

      return false;
    }
  }
}
