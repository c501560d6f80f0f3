namespace RVShared
{
    /// <summary>
    /// Values are written by name in the XML config, so renaming a member breaks existing files.
    /// </summary>
    public enum GenerationSource { vmr_file, data_set_vi };
}
