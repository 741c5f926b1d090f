using UnityEngine;

public class TextGoThrougher : MonoBehaviour
{
    public float ScalingSpeed = 1f;
    public float LifeTime = 1f;

    // The label grows by ScalingSpeed per second and is gone after LifeTime seconds.
    void Update()
    {
        transform.localScale = transform.localScale + Vector3.one * (ScalingSpeed * Time.deltaTime);
        LifeTime -= Time.deltaTime;
        if (LifeTime <= 0)
        {
            Destroy(gameObject);
        }
    }
}
