/*
 * Builds three swipeable introduction pages from bundled images and fixed texts, the first one
 * greeting the courier by username, plus a Skip command that shows the available routes.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.Commands;
using Evrinor.Core.Services;
using Evrinor.Core.Models;
using Evrinor.Core.Messages;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Navigation;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Stubs;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace Evrinor.Core.ViewModels
{
    public class IntroductionViewModel : BaseViewModel<IntroductionService>
    {
        private List<IntroductionPage> _pages;

        [MvxInject]
        public IAssetService AssetService { get; set; }

        [MvxInject]
        public IUserService UserService { get; set; }

        /// <summary>
        /// The pages are built when the view model is initialised from its bundle, so
        /// UserService.Courier must be set by then for the greeting.
        /// </summary>
        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);

            Pages = new List<IntroductionPage>
            {
                new IntroductionPage
                {
                    Image = AssetService.GetImageBytes("intro1.png"),
                    HeaderText = $"Hoi {UserService.Courier.Username}",
                    DescriptionText = "Welkom bij EvriNor"
                },
                new IntroductionPage
                {
                    Image = AssetService.GetImageBytes("intro2.png"),
                    HeaderText = "Alles",
                    DescriptionText = "is mogelijk bij Evrinor"
                },
                new IntroductionPage
                {
                    Image = AssetService.GetImageBytes("intro3.png"),
                    HeaderText = "Het enige limiet",
                    DescriptionText = "dat ben jijzelf, Sam"
                }
            };
        }
        
        /// <summary>
        /// A new command is built on every get; it opens the available routes screen.
        /// </summary>
        public virtual ICommand Skip => new MvxCommand(() => ShowViewModel<AvailableRoutesViewModel>());

        public List<IntroductionPage> Pages
        {
            get => _pages;
            // Replacing the list raises a change so the view rebinds the pages.
            set => this.RaiseAndSetIfChanged(ref _pages, value, () => Pages);
        }
    }
}
