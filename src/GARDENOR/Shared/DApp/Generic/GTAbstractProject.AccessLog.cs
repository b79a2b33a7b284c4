/*
 * Gives the generic project class an asynchronous way to record that a project was accessed,
 * passing its id, type and name to the project logger.
 */
using Database.Model.Templates.System;
using GARDENOR.Shared.Logging;
using System.Threading.Tasks;
using Shared.DApp;
using Shared.DApp.Generic;
using Shared.License;
using Shared.ViewModel;

namespace GARDENOR.Shared.DApp.Generic
{
	/// <summary>
	/// GRANDTOTAL Project Class - Handles and manages GT Projects
	/// </summary>
	public abstract partial class GTAbstractProject<A, P, S, M, Lc> : GTBindableBase, IGTProject<P, S, M, Lc> where A: class, IGTApp<P, S, M, Lc> where P : class, IGTProjectConfiguration where S : class, IGTHasStandardSystemEnvs where M: class, IGTViewModelHandler where Lc : GTAbstractLicenseContext
	{
		public async Task LogProjectAccessAsync(long id, GTProjectType type, string name)
		{
			// Task.Run moves the file write onto a thread-pool thread, and awaiting it rethrows
			// any logging exception to the caller.
			await Task.Run(() => GTProjectLogger.GetInstance().LogProjectToFile(id, type, name));
		}
	}
}
