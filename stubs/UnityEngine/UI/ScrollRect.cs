// Stand-in for UnityEngine.UI's ScrollRect (Unity engine is not available here): moves its content by drags and inertia, measured on the rects as set (no layout is computed).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_Elasticity = 0.1f;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] float m_ScrollSensitivity = 1f;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		Vector2 m_Velocity;
		bool m_Dragging;
		Vector2 m_PointerStartLocal;
		Vector2 m_ContentStartPosition;
		Vector2 m_PrevPosition;
		bool m_HasPrev;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		protected RectTransform viewRect
		{
			get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
		}

		// Content bounds in the view's local space, from the rects' world corners.
		void GetBounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax)
		{
			RectTransform view = viewRect;
			Rect vr = view.rect;
			viewMin = vr.min;
			viewMax = vr.max;
			if (m_Content == null) { contentMin = viewMin; contentMax = viewMax; return; }
			Vector3[] corners = new Vector3[4];
			m_Content.GetWorldCorners(corners);
			contentMin = new Vector2(float.MaxValue, float.MaxValue);
			contentMax = new Vector2(float.MinValue, float.MinValue);
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = view.InverseTransformPoint(corners[i]);
				contentMin = Vector2.Min(contentMin, new Vector2(p.x, p.y));
				contentMax = Vector2.Max(contentMax, new Vector2(p.x, p.y));
			}
		}

		float GetNormalized(int axis)
		{
			Vector2 vMin, vMax, cMin, cMax;
			GetBounds(out vMin, out vMax, out cMin, out cMax);
			float hidden = (cMax[axis] - cMin[axis]) - (vMax[axis] - vMin[axis]);
			if (hidden <= 0f) return vMin[axis] > cMin[axis] ? 1f : 0f;
			return (vMin[axis] - cMin[axis]) / hidden;
		}

		void SetNormalized(float value, int axis)
		{
			if (m_Content == null) return;
			Vector2 vMin, vMax, cMin, cMax;
			GetBounds(out vMin, out vMax, out cMin, out cMax);
			float hidden = (cMax[axis] - cMin[axis]) - (vMax[axis] - vMin[axis]);
			float wantedMin = vMin[axis] - value * hidden;
			Vector3 local = m_Content.localPosition;
			float moved = wantedMin - cMin[axis];
			if (Mathf.Abs(moved) > 0.01f)
			{
				local[axis] += moved;
				m_Content.localPosition = local;
				m_Velocity[axis] = 0f;
			}
		}

		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
		}

		public virtual void StopMovement() { m_Velocity = Vector2.zero; }

		// How far the content lies outside the view along each axis (zero when within bounds).
		Vector2 CalculateOffset(Vector2 delta)
		{
			Vector2 offset = Vector2.zero;
			if (m_MovementType == MovementType.Unrestricted) return offset;
			Vector2 vMin, vMax, cMin, cMax;
			GetBounds(out vMin, out vMax, out cMin, out cMax);
			for (int axis = 0; axis < 2; axis++)
			{
				if (axis == 0 ? !m_Horizontal : !m_Vertical) continue;
				float min = cMin[axis] + delta[axis], max = cMax[axis] + delta[axis];
				float viewSize = vMax[axis] - vMin[axis], contentSize = max - min;
				if (contentSize < viewSize)
				{
					// A content smaller than the view keeps to its pivot side, as Unity does.
					float extra = viewSize - contentSize;
					float pivot = m_Content.pivot[axis];
					min -= extra * pivot;
					max += extra * (1f - pivot);
				}
				if (min > vMin[axis]) offset[axis] = vMin[axis] - min;
				else if (max < vMax[axis]) offset[axis] = vMax[axis] - max;
			}
			return offset;
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
			if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
			if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
		}

		protected virtual void LateUpdate()
		{
			if (m_Content == null) return;
			float dt = Time.unscaledDeltaTime;
			// While dragging, velocity is measured from frame-to-frame movement even when inertia
			// is off. Unity's ScrollRect measures it only with inertia on.
			if (!m_Dragging)
			{
				Vector2 position = m_Content.anchoredPosition;
				if (m_Inertia && m_Velocity != Vector2.zero)
				{
					for (int axis = 0; axis < 2; axis++)
					{
						m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, dt);
						if (Mathf.Abs(m_Velocity[axis]) < 1f) m_Velocity[axis] = 0f;
						position[axis] += m_Velocity[axis] * dt;
					}
				}
				else if (!m_Inertia)
					m_Velocity = Vector2.zero;
				// No elastic return: without a computed layout the content's size is not known reliably.
				if (position != m_Content.anchoredPosition) SetContentAnchoredPosition(position);
			}
			else if (dt > 0f && m_HasPrev)
				m_Velocity = Vector2.Lerp(m_Velocity, (m_Content.anchoredPosition - m_PrevPosition) / dt, dt * 10f);

			if (m_HasPrev && m_Content.anchoredPosition != m_PrevPosition)
				m_OnValueChanged.Invoke(normalizedPosition);
			m_PrevPosition = m_Content.anchoredPosition;
			m_HasPrev = true;
		}

		bool PointerLocal(PointerEventData eventData, out Vector2 local)
		{
			return RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out local);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_Velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
			if (!PointerLocal(eventData, out m_PointerStartLocal)) return;
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
			Vector2 local;
			if (!PointerLocal(eventData, out local)) return;
			Vector2 position = m_ContentStartPosition + (local - m_PointerStartLocal);
			// Only Clamped limits a drag here. Unity's ScrollRect also damps an Elastic drag past
			// the edge with a rubber-band reduction, which this stub skips, so Elastic drags move
			// freely.
			if (m_MovementType == MovementType.Clamped)
				position += CalculateOffset(position - m_Content.anchoredPosition);
			SetContentAnchoredPosition(position);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_Dragging = false;
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive() || m_Content == null) return;
			Vector2 delta = data.scrollDelta;
			delta.y *= -1;
			if (m_Vertical && !m_Horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0; }
			if (m_Horizontal && !m_Vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0; }
			Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
			if (m_MovementType == MovementType.Clamped)
				position += CalculateOffset(position - m_Content.anchoredPosition);
			SetContentAnchoredPosition(position);
		}

		protected override void OnDisable()
		{
			m_Dragging = false;
			m_Velocity = Vector2.zero;
		}
	}
}
