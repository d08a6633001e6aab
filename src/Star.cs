using UnityEngine;

/// <summary>
/// The star pickup. It falls through the Bonus of type Star on the same object.
/// </summary>
public class Star : MonoBehaviour {

    /// <summary>
    /// Called by ParticleCollide once the star is counted; removes the star.
    /// </summary>
    public void OnDestroy()
    {
        Destroy(gameObject);
    }
}
