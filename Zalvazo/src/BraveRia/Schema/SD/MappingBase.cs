/*
 * Empty abstract base from which Map, MapHat and MapPedal derive; it adds nothing beyond
 * SchemaBase.
 */
namespace BraveRia.Schema.SD { 
	public abstract class MappingBase : SchemaBase {
		public MappingBase(Base parent) : base(parent) {
		}
	}
}
