// Stand-in for the NGUI user-interface library: widgets and labels keep their colour and text,
// tweens animate nothing, and the draggable panel moves the list that its children make.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget { }

public class UITweener : MonoBehaviour
{
    public void Play()
    {
        enabled = true;
    }

    public void PlayForward()
    {
        enabled = true;
    }

    public void Reset() { }
}

public class TweenColor : UITweener { }

public class TweenScale : UITweener { }

public class TweenPosition : UITweener { }

// At rest the panel sits at its parent's origin, which is the centre of the list.
public class UIDraggablePanel : MonoBehaviour
{
    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        transform.position += absolute;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public void Recenter()
    {
        Vector3 centre = transform.parent.position;
        Transform nearest = null;
        foreach (Transform child in transform)
        {
            if (nearest == null || Vector3.Distance(child.position, centre) < Vector3.Distance(nearest.position, centre))
            {
                nearest = child;
            }
        }
        transform.position += centre - nearest.position;
    }
}
