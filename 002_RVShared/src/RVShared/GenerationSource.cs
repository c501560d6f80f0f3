namespace RVShared
{
    /// <summary>
    /// Values are written by name in the XML config, so renaming a member breaks existing files.
    /// gsReport, which the reporter sets for a report from a .vmr file, is vmr_file.
    /// </summary>
    public enum GenerationSource { vmr_file, data_set_vi, gsReport = vmr_file };
}
