using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
}
