/*
 * Finds licence text stored as a manifest resource whose name ends with the given suffix. It
 * searches every assembly loaded in the current AppDomain and takes the first match. GetResource
 * caches a found resource, IsLicensePresent only reports whether one exists, and Load reads it as
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

[___0__(322)]
class ResourceLicenseLoader : __0_00___0 {
    private readonly string resourceSuffix;

    private LicenseResource resource;

    public ResourceLicenseLoader(string resourceSuffix) {
        this.resourceSuffix = resourceSuffix;
    }

    private LicenseResource GetResource() {
        // Only a found resource is cached. When nothing is found, or the search throws and is
        // logged, resource stays null and the next call searches again.
        if (resource == null) {
            try {
                resource = Find();
            }
            catch (Exception ex) {
                Limilabs.Mail.Log.___0(ex.ToString());
            }
        }
        return resource;
    }

    public bool IsLicensePresent() {
        return GetResource() != null;
    }

    public string Load() {
        LicenseResource found = GetResource();
        if (found == null)
            throw new Exception(string.Format(____00._0(""), resourceSuffix));

        using (Stream stream = found.Open())
        using (StreamReader reader = new StreamReader(stream))
            return reader.ReadToEnd();
    }

    private LicenseResource Find() {
        return FindInLoadedAssemblies();
    }

    private LicenseResource FindInLoadedAssemblies() {
        return FindInAssemblies(AppDomain.CurrentDomain.GetAssemblies());
    }

    private LicenseResource FindInAssemblies(Assembly[] assemblies) {
        foreach (Assembly assembly in assemblies) {
            LicenseResource found = FindInAssembly(assembly);
            if (found != null)
                return found;
        }
        return null;
    }

    private LicenseResource FindInAssembly(Assembly assembly) {
        string name = new List<string>(GetResourceNames(assembly)).Find(IsLicenseName);
        if (!string.IsNullOrEmpty(name))
            return new LicenseResource(assembly, name);
        return null;
    }

    private string[] GetResourceNames(Assembly assembly) {
        string[] names = new string[0];
        // Dynamic assemblies are skipped because they do not support GetManifestResourceNames, so
        // they keep the empty name list.
        if (!IsDynamic(assembly))
            __0__0__0_.__<string[]>(() => names = assembly.GetManifestResourceNames());
        return names;
    }

    private bool IsDynamic(Assembly assembly) {
        return assembly.IsDynamic;
    }

    private bool IsLicenseName(string name) {
        // string.EndsWith without a comparison argument is case-sensitive and culture-sensitive.
        return name.EndsWith(resourceSuffix);
    }
}
