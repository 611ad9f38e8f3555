/*
 * Empty MonoBehaviour component; its constructor and virtual Main do nothing.
 */
using System;

[Serializable]
public class J_EasyJoystickTemplate : UnityEngine.MonoBehaviour
{
    public J_EasyJoystickTemplate()
    {
    }
    public virtual void Main()
    {
    }
}
