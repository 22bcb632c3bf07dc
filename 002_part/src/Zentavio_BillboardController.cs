/*
 * Each LateUpdate turns this object's forward axis toward the target chosen by m_Target; None
 * leaves its rotation untouched.
 */
using UnityEngine;

public class Zentavio_BillboardController : MonoBehaviour
{
    public enum Target
    {
        None,
        MainCamera,
        Object,
        WorldPosition,
        WorldDirection
    }

    [SerializeField]
    private Target m_Target;
    public Target TargetType
    {
        get { return m_Target; }
    }

    [SerializeField]
    private Transform m_TargetedObject = null;
    public Transform TargetedObject
    {
        get { return m_TargetedObject; }
    }

    /// <summary>
    /// Shared by the last two modes: a point to face in WorldPosition mode, an offset from this
    /// object in WorldDirection mode.
    /// </summary>
    [SerializeField]
    private Vector3 m_WorldPositionOrDirection;
    public Vector3 WorldPosition
    {
        get { return m_WorldPositionOrDirection; }
    }
    public Vector3 WorldDirection
    {
        get { return m_WorldPositionOrDirection; }
    }
    private void LateUpdate()
    {
        switch (m_Target)
        {
            case Target.MainCamera:
                transform.LookAt(Camera.main.transform.position);
                break;
            case Target.Object:
                transform.LookAt(m_TargetedObject);
                break;
            case Target.WorldPosition:
                transform.LookAt(m_WorldPositionOrDirection);
                break;
            case Target.WorldDirection:
                // Looking at a point offset from the object's own position makes its forward axis
                // parallel to the stored direction, wherever the object stands.
                transform.LookAt(transform.position + m_WorldPositionOrDirection);
                break;
        }
    }
}
