/*
 * Crossfades this object's Animation component to the intro or outro clip over 0.2 seconds and
 * returns the clip started.
 */
using UnityEngine;

public class CameraAnimation : MonoBehaviour
{
    #region Public Members

    [SerializeField]
    private AnimationClip m_intro;
    
    [SerializeField]
    private AnimationClip m_outro;

    #endregion

    #region MonoBehaviour

    void Start()
    {
    
    }

    void Update()
    {
    
    }

    #endregion

    #region Public Interface

    public AnimationClip PlayIntroAnim()
    {
        this.animation.CrossFade(m_intro.name, 0.2f);
        // The clip is returned so the caller can read its properties, such as length.
        return this.m_intro;
    }

    public AnimationClip PlayOutroAnim()
    {
        this.animation.CrossFade(m_outro.name, 0.2f);
        return this.m_outro;
    }

    #endregion

}
