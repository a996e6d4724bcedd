/*
 * A power line between two nodes, stretched along its local z scale toward its end point. Every
 * reshape, the start and each obstacle trigger re-run ValidatePath. ValidatePath combines the
 * length limit with the obstacle state inherited from LineObstacleDetector and shows either the
 * valid or the invalid graphics. A click opens the line's context menu unless the press began over
 * the GUI.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Draty {
    public class Line : LineObstacleDetector  {

        [SerializeField]
        public string Description;

        [SerializeField]
        public int PricePerKm;

        [SerializeField]
        public Voltage Voltage;

        [SerializeField]
        public float MaxLengthKm;

        [SerializeField]
        public GameObject lineGraphics;

        [SerializeField]
        public GameObject invalidLineGraphics;

        public Node StartPoint {
            get; 
            set;
        }

        public Node EndPoint {
            get; 
            set;
        }

        public bool ValidPath {
            get; 
            private set;
        }

        /// <summary>
        /// For example, 100 per km over 2.5 km gives 250.
        /// </summary>
        public float Price {
            get {
                return this.PricePerKm * LengthKm;
            }
        }

        public float Length {
            get {
                return transform.localScale.z;
            }
        }

        /// <summary>
        /// Converts the z scale to kilometres with the active plan's unitToKm, so GamePlan.Active
        /// must be set.
        /// </summary>
        public float LengthKm {
            get {
                return this.Length * GamePlan.Active.unitToKm;
            }
        }

        void Start() {
            ValidatePath();
        }

        /// <summary>
        /// Scales z to the distance first, then turns to face the point, then revalidates with the
        /// new length.
        /// </summary>
        public void PointTo(Vector3 endPoint) {
            transform.localScale = new Vector3(1, 1, (endPoint - transform.position).magnitude);
            transform.LookAt(endPoint);
            ValidatePath();
        }

        /// <summary>
        /// Only the start node moves the line's origin. The line is then re-aimed at EndPoint,
        /// which must be set.
        /// </summary>
        public void UpdateNodePosition(Node node)
        {
            if (node == StartPoint)
            {
                transform.position = node.transform.position;
            }

            PointTo(EndPoint.transform.position);
        }

        public void Remove() {
            if (StartPoint != null)
            {
                StartPoint.Connections.Remove(this);
            }

            if (EndPoint != null)
            {
                EndPoint.Connections.Remove(this);
            }

            GamePlan.Active.Network.RemoveLine(this);
            Destroy(this.gameObject);
        }

        public bool ValidatePath()
        {
            ValidPath = ValidateLength() && !InCollisionWithLineObstacle;

            lineGraphics.gameObject.SetActive(ValidPath);
            invalidLineGraphics.gameObject.SetActive(!ValidPath); 
            return ValidPath;
        }

        public Node GetNeighbourOf(Node node) {
            if (node == StartPoint)
            {
                return EndPoint;
            } 
            else if (node == EndPoint)
            {
                return StartPoint;
            }
            return null;
        }

        /// <summary>
        /// Distance is measured from the source. A connected endpoint adds its LineDistanceKm, and
        /// when both ends are connected the nearer one is used. Example: start 3 km, end 5 km and a
        /// 2 km line with a 6 km limit gives 3 + 2 = 5 &lt; 6, which is valid. The limit is strict.
        /// </summary>
        bool ValidateLength()
        {
            if ((StartPoint == null || StartPoint.ConnectedToSource == false )
                    && (EndPoint == null || EndPoint.ConnectedToSource == false )) {
                return LengthKm < MaxLengthKm;
            }

            if (StartPoint != null 
                && StartPoint.ConnectedToSource == true
                && (EndPoint == null || EndPoint.ConnectedToSource == false)
            ) {
                return StartPoint.LineDistanceKm + LengthKm < MaxLengthKm;
            }

            if ((StartPoint == null || StartPoint.ConnectedToSource == false)
                    && (EndPoint != null && EndPoint.ConnectedToSource == true)
            ) {
                return EndPoint.LineDistanceKm + LengthKm < MaxLengthKm;
            }
            
            if (StartPoint.LineDistanceKm < EndPoint.LineDistanceKm) {
                return StartPoint.LineDistanceKm + LengthKm < MaxLengthKm;
            } 
            return EndPoint.LineDistanceKm + LengthKm < MaxLengthKm;
        }

        void OnMouseDown()
        {
            GameController.Instance.MouseController.RecordMouseDown();
        }

        void OnMouseUpAsButton() {
            if (!GameController.Instance.MouseController.MouseDownOnGui)
            {
                GameController.Instance.Gui.OpenLineContextMenu(this);
            }
        }

        /// <summary>
        /// Calls the base handler first, so the obstacle list is current before ValidatePath reads
        /// it.
        /// </summary>
        new void OnTriggerEnter(Collider other) {
            base.OnTriggerEnter(other);
            ValidatePath();
        }

        new void OnTriggerExit(Collider other) {
            base.OnTriggerExit(other);
            ValidatePath();
        }
    }
}
