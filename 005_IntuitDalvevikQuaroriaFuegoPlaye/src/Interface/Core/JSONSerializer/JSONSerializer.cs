/*
 * Holds a single setting that chooses which JSON serializer kind to use.
 */
namespace Intuit.Dalvevik.Quaroria.Fuego.Player.Interface.Core.JSONSerializer
{
	public struct JSONSerializer
	{
		#region Constants

		#endregion

		#region Fields

		/// <summary>
		/// A default-constructed struct gets `NewtonSoft` here, because it is the enum's zero
		/// member.
		/// </summary>
		public JSONSerializerTypes JSONSerializerType;

		#endregion

		#region Properties

		#endregion
	}
	public enum JSONSerializerTypes
	{
		NewtonSoft,
        BestAvailable
	}
}
