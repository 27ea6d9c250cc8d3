/*
 * Places the movement and action control graphics at their left-handed or right-handed positions.
 * The choice is made once in Start from the user's lefty-controls setting, so changing that
 * setting afterwards does not move them.
 */
using UnityEngine;

public class ControlSchemeScreen : MonoBehaviour
{
    [SerializeField]
    private Vector3 m_movementRight;
    [SerializeField]
    private Vector3 m_movementLeft;
    [SerializeField]
    private Vector3 m_actionRight;
    [SerializeField]
    private Vector3 m_actionLeft;

    [SerializeField]
    private Transform m_movementTrans;
    [SerializeField]
    private Transform m_actionTrans;


    private void Start()
    {
        if (GameManager.Instance.m_userData.IsLeftyControls)
        {
            m_movementTrans.localPosition = m_movementLeft;
            m_actionTrans.localPosition = m_actionLeft;
        }
        else
        {
            m_movementTrans.localPosition = m_movementRight;
            m_actionTrans.localPosition = m_actionRight;
        }
    }

}
