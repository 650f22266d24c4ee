/*
 * Declares an internal contract for exposing a System.Type through a read-only property.
 */
namespace CalnoRix.DrateVio.Lib {
	internal interface IModelTypeProvider {
		System.Type ModelType { get; }
	}
}
