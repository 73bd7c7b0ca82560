using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using VideoEditor.Infrastructure.Class;
using VideoEditor.Helper;

namespace VideoEditor.ViewModel
{

    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// <para>
    /// Use the <strong>mvvmlocatorproperty</strong> snippet to add ViewModels
    /// to this locator.
    /// </para>
    /// <para>
    /// In Silverlight and WPF, place the ViewModelLocator in the App.xaml resources:
    /// </para>
    /// <code>
    /// &lt;Application.Resources&gt;
    ///     &lt;vm:ViewModelLocator xmlns:vm="clr-namespace:VideoEditor"
    ///                           x:Key="Locator" /&gt;
    /// &lt;/Application.Resources&gt;
    /// </code>
    /// <para>
    /// OR (WPF only):
    /// </para>
    /// <code>
    /// xmlns:vm="clr-namespace:VideoEditor"
    /// 
    /// &lt;Window.DataContext&gt;
    ///     &lt;Binding Path="Main" Source="{StaticResource Locator}"/&gt;
    /// &lt;/Window.DataContext&gt;
    /// 
    /// &lt;Page.DataContext&gt;
    ///     &lt;Binding Path="Main" Source="{StaticResource Locator}"/&gt;
    /// &lt;/Page.DataContext&gt;
    /// </code>
    /// <para>
    /// In Silverlight 5, you can use this to bind to the current page, instead
    /// of to the datacontext of the current page.
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            SetupNavigation();
            SimpleIoc.Default.Register<SettingHandler>(() => SettingHandler.Instance);
            SimpleIoc.Default.Register<ProductHandler>();
            SimpleIoc.Default.Register<LinkHandler>();
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<JoinViewModel>();
            SimpleIoc.Default.Register<ExportVideoModel>();
            SimpleIoc.Default.Register<SubtitlesViewModel>();
            SimpleIoc.Default.Register<VideoClipViewModel>();
            SimpleIoc.Default.Register<EditVideoViewModel>();
            SimpleIoc.Default.Register<HomePageViewModel>();
            SimpleIoc.Default.Register<ComplaintsViewModel>();

        }
        /// <summary>
        /// 导航设置
        /// </summary>
        private static void SetupNavigation()
        {
            //页面导航
            //配置导航界面
            FrameNavigationService navigationService = new FrameNavigationService();
            navigationService.Configure("EditVideoPage", new System.Uri("../Views/EditVideoPage.xaml", System.UriKind.Relative));
            navigationService.Configure("ClipVideoPage", new System.Uri("../Views/VideoClip.xaml", System.UriKind.Relative));
            navigationService.Configure("JoinVideoPage", new System.Uri("../Views/VideoJoinViewControl.xaml", System.UriKind.Relative));
            navigationService.Configure("SubVideoPage", new System.Uri("../Views/Subtitles.xaml", System.UriKind.Relative));
            navigationService.Configure("HomePage", new System.Uri("../Views/HomePage.xaml", System.UriKind.Relative));
            navigationService.Configure("SetPage", new System.Uri("../Views/SettingPageControl.xaml", System.UriKind.Relative));
            navigationService.Configure("CoInfo", new System.Uri("../Views/CompanyInformationControl.xaml", System.UriKind.Relative));
            SimpleIoc.Default.Register<FrameNavigationService>(() => navigationService);
        }

        #region 界面资源
        /// <summary>
        /// 界面资源
        /// </summary>
        public static ViewModelLocator Instance
        {
            get
            {
                return System.Windows.Application.Current.TryFindResource("Locator") as ViewModelLocator;
            }
        }
        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();
        public EditVideoViewModel EditVideoVM => ServiceLocator.Current.GetInstance<EditVideoViewModel>("EditVideoVM");

        public HomePageViewModel HomeVM => ServiceLocator.Current.GetInstance<HomePageViewModel>();

        public ComplaintsViewModel Complaints => ServiceLocator.Current.GetInstance<ComplaintsViewModel>();

        public JoinViewModel Join => ServiceLocator.Current.GetInstance<JoinViewModel>("Join");
        public ExportVideoModel Export => ServiceLocator.Current.GetInstance<ExportVideoModel>();
        public SettingHandler SettingHandler => ServiceLocator.Current.GetInstance<SettingHandler>();

        public ProductHandler ProductHandler => ServiceLocator.Current.GetInstance<ProductHandler>();

        public LinkHandler LinkHandler => ServiceLocator.Current.GetInstance<LinkHandler>();

        public SubtitlesViewModel Subtitles => ServiceLocator.Current.GetInstance<SubtitlesViewModel>("Subtitles");

        public VideoClipViewModel VideoClip => ServiceLocator.Current.GetInstance<VideoClipViewModel>("VideoClip");

        public static void Cleanup()
        {
        }
        #endregion
    }
}
