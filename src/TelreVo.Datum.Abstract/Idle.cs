namespace TelreVo.Datum.Abstract
{
}
