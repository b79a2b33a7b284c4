using Shared;
using GARDENOR.Clients.Models.SignalRClient.DTO.SyncEngineRequest;
using Shared.DB.DTO;
using Shared.Extensions.WPF.DataBinding;
using Shared.Extensions.WPF.DataBinding.GTCollection;
using Shared.Logging;
using Shared.ViewModel;
using System.Windows;
using Shared.Extensions;
using PostSharp.Patterns.Model;
using PostSharp.Extensibility;
using PostSharp.Patterns.Xaml;
using LibGit2Sharp;

namespace GARDENOR.Shared.ViewModel.Controls
{
}
