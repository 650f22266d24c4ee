/*
 * Reads the custom type repository for a named product.
 */
using CalnoRix.Configuration.Services.LDS;

namespace CalnoRix.Configuration.Services
{
	public interface ICustomTypeRepository
	{
		CustomTypeRepository ReadCustomTypes(string product);
	}
}
