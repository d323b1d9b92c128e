/*
 * Holds references to the running transform, route, transform element and route element for an XSL
 * extension object. All four are plain settable properties with no checks, so any of them may be
 * null until assigned.
 */
namespace Quaretix.InShop.DataConnectors.DataTransformLayer
{
	/// <summary>
	/// Extension object that is told which transform and route are running.
	/// </summary>
	public class BaseXslExtension
	{
		private Transform _transform;
		private Route _route;
		private TransformElement _transformElement;
		private RouteElement _routeElement;

		public Transform Transform
		{
			get { return _transform; }
			set { _transform = value; }
		}
		public Route Route
		{
			get { return _route; }
			set { _route = value; }
		}
		public TransformElement TransformElement
		{
			get { return _transformElement; }
			set { _transformElement = value; }
		}
		public RouteElement RouteElement
		{
			get { return _routeElement; }
			set { _routeElement = value; }
		}
	}
}
