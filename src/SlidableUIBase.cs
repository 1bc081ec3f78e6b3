/*
 * Base for panels that slide in and out. It holds the transform that moves, a home position, an
 * offset vector, visibility and motion flags, and the two ease types. Subclasses override the
 * hooks called at slide start, at slide end and on show. SliderAwake must run before the offset
 * vector is used.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;



namespace DorteRia
{
	public class SlidableUIBase : MonoBehaviour
	{
		public GameObject panel;
		
		protected Transform _targetTransform;
		protected SlideType _slideType;
		protected bool _isVisible;
		protected bool _isMoving;
		
		protected Vector3 _homePosition = Utils.v3Zero;
		protected int _gap = 20;
		protected Vector3 _vecGap = Utils.v3Zero;
		
		protected float GAP_VECTOR_FACTOR = 0.3f;
		
		protected Ease _easingOutType = Ease.OutBack;
		protected Ease _easingInType = Ease.InBack;
		
		public Transform targetTransform
		{
			set { _targetTransform = value; }
			get { return _targetTransform; }
		}

		public Vector3 homePosition
		{
			set { _homePosition = value; }
			get { return _homePosition; }
		}

		public bool isVisible
		{
			set { _isVisible = value; }
			get { return _isVisible; }
		}

		public bool isMoving
		{
			set { _isMoving = value; }
			get { return _isMoving; }
		}

		public Vector3 gapVector
		{
			set { _vecGap = value; }
			get { return _vecGap; }
		}

		public Ease easingOutType
		{
			set { _easingOutType = value; }
			get { return _easingOutType; }
		}

		public Ease easingInType
		{
			set { _easingInType = value; }
			get { return _easingInType; }
		}

		public virtual void SliderAwake()
		{
			_targetTransform = panel.transform;
			Vector3 pos = _targetTransform.position;
			// The offset scales the panel's world position by the factor: with x 100, y 50 and
			// factor 0.3 it is 30 times Utils.v3Left plus 15 times Utils.v3Up. Subclasses set
			// GAP_VECTOR_FACTOR before calling this.
			_vecGap = pos.x * GAP_VECTOR_FACTOR * Utils.v3Left + pos.y * GAP_VECTOR_FACTOR * Utils.v3Up;
		}

		public virtual void OnSlideStart()
		{
		}

		public virtual void OnSlideComplete()
		{
		}

		public virtual void Show(bool isShow_)
		{
		}
	}

}
