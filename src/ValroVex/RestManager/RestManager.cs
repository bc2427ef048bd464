using System.Management;

namespace ValroVex.RestManager
{
}
