/*
 * Sets the material render queue of every Renderer on this object and its children to renderQueue.
 * It does this at Start, and again in any Update where the field no longer equals the last value
 * applied.
 */
using UnityEngine;

/// <summary>
/// 粒子特效渲染队列：把本物体及子物体上所有渲染器的材质渲染队列设为 renderQueue，
/// 让特效显示在 NGUI 界面之上。
/// </summary>
public class LzParticleRenderQueue : MonoBehaviour
{
    public int renderQueue = 3000;

    /// <summary>
    /// -1 means nothing has been applied yet; it is replaced by the first ApplyRenderQueue at
    /// Start.
    /// </summary>
    private int appliedRenderQueue = -1;

    void Start()
    {
        ApplyRenderQueue();
    }

    void Update()
    {
        // renderQueue 可以被直接改写，改写后在下一帧生效
        if (appliedRenderQueue != renderQueue)
        {
            ApplyRenderQueue();
        }
    }

    /// <summary>
    /// 立即把渲染队列改为 queue
    /// </summary>
    public void ChangeRenderQueueByMaterial(int queue)
    {
        renderQueue = queue;
        ApplyRenderQueue();
    }

    private void ApplyRenderQueue()
    {
        // Children are collected again on every apply, so renderers added later are covered the
        // next time the value changes.
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            // Renderer.material gives each renderer its own material instance, so the shared
            // material asset keeps its queue.
            if (r.material != null)
            {
                r.material.renderQueue = renderQueue;
            }
        }
        appliedRenderQueue = renderQueue;
    }
}
