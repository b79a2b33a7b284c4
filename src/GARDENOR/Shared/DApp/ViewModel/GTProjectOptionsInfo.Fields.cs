/*
 * Holds state for a bindable project options object: two private flags, three public string lists
 * that start empty rather than null, and a flag that starts false.
 */
using Shared.Sync;
using Shared.ViewModel;
using System;
using System.Collections.Generic;

namespace GARDENOR.Shared.DApp.ViewModel
{
    public sealed partial class GTProjectOptionsInfo : GTBindableBaseNoValidation, IDisposable
    {
        private bool isReadOnly;
        private bool isHidden;
        public List<string> ErrorsValue { get; set; } = new List<string>();
        public List<string> ErrorsKey { get; set; } = new List<string>();
        public List<string> DefaultValues { get; set; } = new List<string>();
        public bool HasCprodata { get; set; } = false;
    }
}
