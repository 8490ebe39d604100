/*
 * Declares an empty view model deriving from VMBase.
 */
namespace TelreVo.UI.Duv.VM
{
    class AddressVM : VMBase
    {
    }
}
