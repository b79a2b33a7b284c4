/*
 * Holds one admin-parameter tooltip per setting and fills a named one on request. GenerateTooltip
 * finds the tooltip through the public property whose name matches propertyName and clears it. It
 * then builds the tooltip either from a freshly defaulted system-environment record (global mode)
 * or from the stored record with id 1 (group mode). The mode is read from a field set through
 * IsGlobal, so IsGlobal must be called before GenerateTooltip for global output.
 */
using Database.Model.System;
using Database.Model.Templates.System;
using GARDENOR.Shared.ViewModel;
using PostSharp.Patterns.Model;
using Shared.DB.Model;
using System;
using System.Windows;
using System.Windows.Controls;
namespace GARDENOR.ViewModel
{
    [NotifyPropertyChanged(ExcludeExplicitProperties = true)]
    public class GTWindchillToolTipViewModel : GTAbstractToolTipViewModel
    {
        /// <summary>
        /// Chooses global or group mode in GenerateTooltip; it is only set through IsGlobal and
        /// starts false, so group mode is the default.
        /// </summary>
        bool _isGlobal;

        GTAdminParameterToolTip _autoReg;
        /// <summary>
        /// These are reached by property name through reflection in GenerateTooltip, so renaming a
        /// property changes which propertyName strings resolve.
        /// </summary>
        GTAdminParameterToolTip _maxHttpUpload,_optimizeActiveX,_proWtThreads,_ptcWfCache,_ptcWfRoot,_sutAutoRen,_sutWcContext,_sutWcContextType,_sutWcSetOnline,_sutWcSrvName
            ,_sutWcSrvUrl,_sutWcWs,_tbxSearchMode;
        public GTAdminParameterToolTip AutoReg 
        {
            get => _autoReg;
            set => _autoReg = value; 
        }

        public GTAdminParameterToolTip MaxHttpUpload 
        {
            get => _maxHttpUpload;
            set => _maxHttpUpload=value; 
        }

        public GTAdminParameterToolTip OptimizeActiveX 
        {
            get => _optimizeActiveX;
            set => _optimizeActiveX = value;
        }
         
        public GTAdminParameterToolTip ProWtThreads 
        {
            get => _proWtThreads;
            set => _proWtThreads = value;
        }

        public GTAdminParameterToolTip PtcWfCache 
        {
            get => _ptcWfCache;
            set => _ptcWfCache = value;
        }

        public GTAdminParameterToolTip PtcWfRoot 
        {
            get => _ptcWfRoot;
            set => _ptcWfRoot = value;
        }

        public GTAdminParameterToolTip SutAutoRen 
        {
            get => _sutAutoRen;
            set => _sutAutoRen = value;
        }

        public GTAdminParameterToolTip SutWcContext 
        {
            get => _sutWcContext;
            set => _sutWcContext = value;
        }

        public GTAdminParameterToolTip SutWcContextType 
        {
            get => _sutWcContextType;
            set => _sutWcContextType = value;
        }

        public GTAdminParameterToolTip SutWcSetOnline 
        {
            get => _sutWcSetOnline;
            set => _sutWcSetOnline = value;
        }

        public GTAdminParameterToolTip SutWcSrvName 
        {
            get => _sutWcSrvName;
            set => _sutWcSrvName = value;
        }

        public GTAdminParameterToolTip SutWcSrvUrl 
        {
            get => _sutWcSrvUrl;
            set => _sutWcSrvUrl = value;
        }

        public GTAdminParameterToolTip SutWcWs 
        {
            get => _sutWcWs;
            set => _sutWcWs = value;
        }

        public GTAdminParameterToolTip TbxSearchMode 
        {
            get => _tbxSearchMode;
            set => _tbxSearchMode = value;
        }


            internal override void GenerateTooltip(
            string propertyName,
            string projectValue, bool isGlobal)
        {
                
            // Any exception from the lookup or from generation is caught and discarded, which can
            // leave the tooltip with its title and default value already cleared.
            try
            {
                // GetProperty is case-sensitive and public-only, so "AutoReg" resolves but
                // "autoReg" does not; an unknown name or an unset property yields null and the
                // method returns without changes.
                GTAdminParameterToolTip tooltip = GetType().GetProperty(propertyName)?.GetValue(this) as GTAdminParameterToolTip;
                if (tooltip is null) return;
      
                // Clearing first keeps text from an earlier call from surviving into this one.
                tooltip.SetTitle("");
                tooltip.SetDefaultValue(string.Empty,string.Empty);
                
              
              
                // The mode comes from _isGlobal, not from the isGlobal argument.
                if(_isGlobal)
                {
                    // A new record reset to its defaults is the source of global values passed to
                    // GenerateGlobal.
                    var  sys = new GTTblCreoSystemEnv().AsInterface();
                          sys.SetToDefault();
                    GenerateGlobal(tooltip, propertyName, projectValue, sys);
                }
                else GenerateGroup(tooltip, propertyName, projectValue);
              
                
            }catch(Exception)
            {

            }
        }

        internal override GTAdminParameterToolTip GetToolTip(string propertyName)=>GetToolTip(this, propertyName);

        internal void IsGlobal(bool global)=> _isGlobal= global;
        void GenerateGroup(
            GTAdminParameterToolTip tooltip,
            string propertyName,
            string projectValue
            )
        {
            
                
              // Group mode reads the system environment with id 1 from the shared database context
              // and passes false as the final argument to the base overload.
              GenerateGroup(tooltip,propertyName,projectValue,
              SutDbContext.Db.GetSystemEnv<IGTStandardSystemEnvs>(1L),
                false);
              
        }
    }
    }
