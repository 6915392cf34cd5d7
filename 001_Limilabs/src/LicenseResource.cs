/*
 * Pairs an assembly with the name of one of its manifest resources; Open returns that resource's
 * stream, which is null when no resource has that name, and the caller disposes it.
 */
using System.IO;
using System.Reflection;

[___0__(32)]
class LicenseResource {
    private readonly Assembly assembly;

    private readonly string name;

    public Assembly Assembly {
        get {
            return assembly;
        }
    }

    public string Name {
        get {
            return name;
        }
    }

    public LicenseResource(Assembly assembly, string name) {
        this.assembly = assembly;
        this.name = name;
    }

    public Stream Open() {
        return Assembly.GetManifestResourceStream(Name);
    }
}
