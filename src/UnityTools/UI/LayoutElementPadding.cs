/*
 * Holds four serialized padding values and asks Unity's layout system to rebuild this
 * RectTransform when they change, or when the component is enabled, disabled, reparented or
 * animated. Nothing in this class applies the values to any size or position. It only stores them
 * and marks the layout dirty, so the effect depends on whatever layout code reads them during the
 * rebuild.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityTools.UI
{
    /// <summary>
    /// Layout element padding.
    /// </summary>
    [AddComponentMenu("Layout/Layout Element Padding", 202)]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElementPadding : UIBehaviour
    {
        // =============================================================================
        // SERIALIZE FIELD
        // =============================================================================
        /// <summary>
        /// Padding from top.
        /// </summary>
        [SerializeField]
        private float m_paddingTop;

        /// <summary>
        /// Padding from top.
        /// </summary>
        public float paddingTop
        {
            get 
            { 
                return m_paddingTop; 
            }
            set
            {
                // The setter marks the layout dirty even when the value is unchanged, so each
                // assignment made while active queues a rebuild.
                m_paddingTop = value;

                SetDirty();
            }
        }


        /// <summary>
        /// Padding from bottom.
        /// </summary>
        [SerializeField]
        private float m_paddingBottom;

        /// <summary>
        /// Padding from bottom.
        /// </summary>
        public float paddingBottom
        {
            get 
            { 
                return m_paddingBottom; 
            }
            set
            {
                m_paddingBottom = value;

                SetDirty();
            }
        }


        /// <summary>
        /// Padding from left.
        /// </summary>
        [SerializeField]
        private float m_paddingLeft;

        /// <summary>
        /// Padding from left.
        /// </summary>
        public float paddingLeft
        {
            get 
            { 
                return m_paddingLeft; 
            }
            set
            {
                m_paddingLeft = value;

                SetDirty();
            }
        }


        /// <summary>
        /// Padding from right.
        /// </summary>
        [SerializeField]
        private float m_paddingRight;

        /// <summary>
        /// Padding from right.
        /// </summary>
        public float paddingRight
        {
            get 
            { 
                return m_paddingRight; 
            }
            set
            {
                m_paddingRight = value;

                SetDirty();
            }
        }


        // =============================================================================
        // CONSTRUCTOR
        // =============================================================================
        protected LayoutElementPadding()
        {}


        // =============================================================================
        // MONOBEHAVIOUR
        // =============================================================================
        protected override void OnEnable()
        {
            base.OnEnable();

            // Enabling requests a rebuild so the layout picks up this component's current values.
            SetDirty();
        }


        protected override void OnTransformParentChanged()
        {
            // Together with OnBeforeTransformParentChanged, both the old and the new parent
            // hierarchy receive a rebuild request.
            SetDirty();
        }


        protected override void OnDisable()
        {
            // Disabling also requests a rebuild, subject to the same IsActive check in SetDirty.
            SetDirty();

            base.OnDisable();
        }


        protected override void OnDidApplyAnimationProperties()
        {
            // Animation writes the serialized fields directly and bypasses the property setters,
            // so this hook is the only place such changes mark the layout dirty.
            SetDirty();
        }


        protected override void OnBeforeTransformParentChanged()
        {
            // Marked while still under the old parent, so the layout being left is rebuilt as
            // well.
            SetDirty();
        }


        // =============================================================================
        // INTERNAL METHODS
        // =============================================================================
        /// <summary>
        /// Set layout dirty flag.
        /// </summary>
        protected void SetDirty()
        {
            // While inactive, a change has no effect until the next OnEnable marks the layout
            // dirty.
            if (!IsActive())
            {
                return;
            }

            // RequireComponent ensures the cast finds a RectTransform. MarkLayoutForRebuild queues
            // it for Unity's next layout pass rather than rebuilding at once.
            LayoutRebuilder.MarkLayoutForRebuild(this.transform as RectTransform);
        }
    }
}
