// Stand-in for the NativePicker plug-in (native date picker): the host picks the date or cancels.
using System;
using UnityEngine;

public class NativePicker : MonoBehaviour
{
    static NativePicker s_Instance;
    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0);

    Action<long> m_OnSelected;
    Action m_OnCancel;

    // The one picker, made on first use; it is enabled while a picker is showing.
    public static NativePicker Instance
    {
        get
        {
            if (s_Instance == null) s_Instance = FindObjectOfType<NativePicker>();
            if (s_Instance == null) s_Instance = new GameObject("NativePicker").AddComponent<NativePicker>();
            return s_Instance;
        }
    }

    void Awake()
    {
        s_Instance = this;
        enabled = false;
    }

    public static DateTime ConvertToDateTime(long val)
    {
        return Epoch.AddSeconds(val);
    }

    internal static long ConvertToLong(DateTime date)
    {
        return (long)(date - Epoch).TotalSeconds;
    }

    /// <summary>
    /// In this stub, screenRect and date are ignored and nothing appears; the native picker opens
    /// at that rectangle, showing that date.
    /// </summary>
    public void ShowDatePicker(Rect screenRect, DateTime date, Action<long> onDateSelected, Action onCancel)
    {
        m_OnSelected = onDateSelected;
        m_OnCancel = onCancel;
        enabled = true;
    }

    public void HidePicker()
    {
        m_OnSelected = null;
        m_OnCancel = null;
        enabled = false;
    }

    internal bool IsShowing { get { return m_OnSelected != null || m_OnCancel != null; } }

    internal void Answer(DateTime? date)
    {
        Action<long> selected = m_OnSelected;
        Action cancel = m_OnCancel;
        HidePicker();
        if (date.HasValue) { if (selected != null) selected(ConvertToLong(date.Value)); }
        else if (cancel != null) cancel();
    }
}
