// Stand-in for Kofax Capture's database client (Kofax.DBLite), which can't be had here. The service
// only declares fields of these types, so they carry no members.
namespace Kofax.DBLite
{
    public class Login { }

    public class RuntimeSession { }

    public class BatchCollection { }
}
