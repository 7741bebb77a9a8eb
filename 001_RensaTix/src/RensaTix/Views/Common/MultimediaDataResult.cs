/*
 * Plain holder of four settable strings, each null until assigned, with no validation.
 */
using System;

namespace RensaTix.Views.Common;

public class MultimediaDataResult
{
    public string Guid { get; set; }
    public string Command { get; set; }
    public string FullPath { get; set; }
    public string Kind { get; set; }
}
