using System;
using UnityEngine;


namespace UniPool
{
  [AddComponentMenu ("UniPool/PoolInstance")]
  public class PoolInstance : MonoBehaviour
  {
    #region Fields

    /// <summary>
    /// Called once each time the instance goes back to its pool, after PoolInstanceIsDestroyed is set.
    /// </summary>
    public Action onDestroyPoolInstance;

    #endregion

    #region Properties

    /// <summary>
    /// True from the return to the pool until the next hand-out.
    /// </summary>
    public bool PoolInstanceIsDestroyed { get; set; }

    public bool CanDestroy
    {
      get { return !PoolInstanceIsDestroyed; }
    }

    // The pool that made this instance; null for instances placed by hand.
    internal PoolBase OwnerPool { get; set; }

    #endregion

    #region Virtual methods

    /// <summary>
    /// Returns the instance to its pool, or destroys it when it has none. Calling it again before the
    /// next hand-out does nothing.
    /// </summary>
    public virtual void DestroyPoolInstance ()
    {
      if (OwnerPool != null)
	{
	  OwnerPool.DestroyPoolInstance (this);
	}
      else if (CanDestroy)
	{
	  PoolInstanceIsDestroyed = true;
	  OnDestroy_Pool ();
	  Destroy (gameObject);
	}
    }

    #endregion

    #region Methods

    public void OnDestroy_Pool ()
    {
      if (onDestroyPoolInstance != null)
	{
	  onDestroyPoolInstance ();
	}
    }

    #endregion
  }
}
