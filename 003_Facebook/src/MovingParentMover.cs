/*
 * Eases a RectTransform's y each frame toward either its starting y or an "up" target.
 * StartInputThing switches to the up target, and the end-edit event of the first InputField found
 * at Start switches back. With useAncor, upY is the up target in anchored space. Otherwise Start
 * recomputes upY from two reference transforms and subtracts it from the starting world y.
 */
using UnityEngine;

public class MovingParentMover : MonoBehaviour
{
    public RectTransform movingTarget;
    public float upY = -297.0f;

    public RectTransform topPos;
    public RectTransform refPos;

    private float origY;
    private float targetY;
    private bool isUp = false;
    public bool useAncor = false;

    void Start()
    {
        var inputF = FindObjectOfType<UnityEngine.UI.InputField>();

        if (useAncor)
        {
            origY = movingTarget.anchoredPosition.y;
        }
        else
        {
            origY = movingTarget.position.y;
            // For example, with refPos at y 800 and topPos at y 500, upY becomes 300, so the up
            // target is the starting world y minus 300.
            upY = refPos.position.y - topPos.position.y;
        }

        if(inputF)
            inputF.onEndEdit.AddListener(a =>
            {
                LockInput();
            });
    }

    void Update()
    {
        if (isUp)
        {
            if (useAncor)
                targetY = upY;
            else
                targetY = origY - upY;
        }
        else
            targetY = origY;

        if (useAncor)
        {
            Vector2 pos = movingTarget.anchoredPosition;
            // Each frame covers 40% of the remaining distance, so going from 0 toward 100 gives
            // 40, then 64, then 78.4.
            pos.y = pos.y + (targetY - pos.y) * 0.4f;
            movingTarget.anchoredPosition = pos;
        }
        else
        {
            Vector3 pos = movingTarget.position;
            pos.y = pos.y + (targetY - pos.y) * 0.4f;
            movingTarget.position = pos;
        }
    }

    void LockInput()
    {
        isUp = false;
    }

    public void StartInputThing()
    {
        isUp = true;
    }
}
