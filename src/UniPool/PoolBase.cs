using UnityEngine;


namespace UniPool
{
  [AddComponentMenu ("UniPool/PoolBase")]
  public abstract class PoolBase : MonoBehaviour
  {
    #region Virtual methods

    /// <summary>
    /// Instances whose CanDestroy is false are left exactly as they are.
    /// </summary>
    public virtual void DestroyPoolInstance (PoolInstance instance)
    {
      // Test if the instance can be destroyed
      if (instance.CanDestroy)
	{
	  // Repot the pool instance
	  instance.transform.SetParent (transform, false);
	  // SetParent with false keeps local values; the instance is then parked far below the pool's
	  // origin.
	  instance.transform.localPosition = new Vector3 (0.0f, -10000.0f, -0.0f);
          // The flag is set before the callback, so destroy handlers already see the instance as
          // destroyed.
          instance.PoolInstanceIsDestroyed = true;

	  // Call all the destroy callback
	  instance.OnDestroy_Pool ();
	}
    }

    #endregion
  }
}
