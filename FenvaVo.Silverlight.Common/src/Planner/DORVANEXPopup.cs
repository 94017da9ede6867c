using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Animation;


using System.Windows.Resources;
using Microsoft.Phone.Controls;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Определяет поведение всплывающего окна.
    /// </summary>
    public enum DORVANEXPopupStyle
    {
        /// <summary>
        /// Окно модально - т.е. переключиться в родительское можно, только закрыв всплывающее.
        /// </summary>
        Modal,
        /// <summary>
        /// В родительское окно можно переключится без закрытия всплывающего.
        /// </summary>
        Modeless,
        /// <summary>
        /// Модальное окно (то же, что Modal).
        /// </summary>
        Window = Modal,
        /// <summary>
        /// Модальное окно с раскладкой справа налево.
        /// </summary>
        WindowRTL = 2,
        /// <summary>
        /// Всплывающее окно (то же, что Modeless).
        /// </summary>
        Popup = Modeless
    }

    /// <summary>
    /// Реализует оболочку для всплывающего окна.
    /// </summary>
    public abstract class DORVANEXPopup
    {
        #region Events

        /// <summary>
        /// Событие всплывающего окна - окно полностью открыто.
        /// </summary>
        public event EventHandler Opened;

        /// <summary>
        /// Событие всплывающего окна - окно закрыто.
        /// </summary>
        public event EventHandler Closed;

        #endregion

        #region Members

        /// <summary>
        /// Всплывающее окно.
        /// </summary>
        private Popup _popup;

        /// <summary>
        /// Родительский элемент.
        /// </summary>
        private Control _parent;

        /// <summary>
        /// Содержимое всплывающего окна.
        /// </summary>
        private FrameworkElement _content;

        /// <summary>
        /// Канва.
        /// </summary>
        private Canvas _canvas;

        #endregion

        #region Methods

        /// <summary>
        /// Создает содержимое окна.
        /// </summary>
        /// <returns></returns>
        protected abstract FrameworkElement CreateContent();

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="parent">Родительский элемент.</param>
        /// <param name="isCanvasEnabled">Использовать ли канву затемнения (рисуется всегда для модального окна).</param>
        protected DORVANEXPopup(Control parent, bool isCanvasEnabled = true)
        {
            _parent = parent;

            Style = DORVANEXPopupStyle.Modal;
            ModalResult = MessageBoxResult.None;
            AnimationTime = TimeSpan.FromSeconds(0.3);
            IsCanvasEnabled = isCanvasEnabled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Получает, открыто ли окно в данный момент?
        /// </summary>
        public bool IsOpened
        {
            get
            {
                return _popup != null && _popup.IsOpen;
            }
        }

        /// <summary>
        /// Получает или задает поведение окна.
        /// </summary>
        public DORVANEXPopupStyle Style
        {
            get;
            protected set;
        }

        /// <summary>
        /// Получает результат закрытия окна.
        /// </summary>
        public MessageBoxResult ModalResult
        {
            get;
            protected set;
        }

        /// <summary>
        /// Получает или задает время анимации.
        /// </summary>
        public TimeSpan AnimationTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// Получает или задает признак использования канвы при отображении окна - не модального.
        /// </summary>
        public bool IsCanvasEnabled
        {
            get;
            protected set;
        }

        /// <summary>
        /// Получает всплывающее окно.
        /// </summary>
        public Popup Popup
        {
            get { return _popup; }
        }

        /// <summary>
        /// Получает родительский элемент.
        /// </summary>
        public Control Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Получает содержимое всплывающего окна.
        /// </summary>
        public FrameworkElement Content
        {
            get { return _content; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Отображает окно.
        /// </summary>
        /// <param name="style">Поведение окна.</param>
        public void Show(DORVANEXPopupStyle style)
        {
            // A second Show while the popup is open is ignored, so it never subscribes to Resized
            // twice.
            if (IsOpened)
                return;

            // Create reuses an existing popup, so the style passed here only takes effect on the
            // first Show of this instance.
            if (!Create(style))
                return;

            // Subscribe before opening so the layout follows later size changes. Close
            // unsubscribes, which keeps the subscription count at one per open.
            Application.Current.Host.Content.Resized += OnSizeChanged;
            // The size must be set before IsOpen, or the first frame shows the grid at its natural
            // size instead of covering the page.
            AdjustLayout();
            // Setting IsOpen raises Popup.Opened, which starts the open animation in
            // OnPopupOpened.
            _popup.IsOpen = true;
        }

        /// <summary>
        /// Закрывает окно.
        /// </summary>
        /// <param name="result">Результат закрытия.</param>
        public void Close(MessageBoxResult result = MessageBoxResult.None)
        {
            if (!IsOpened)
                return;

            // A derived class can veto closing. In that case ModalResult stays unchanged and the
            // popup stays open.
            if (!CanClose())
                return;

            // The result is stored before the close animation starts, so Closed handlers read the
            // final value.
            ModalResult = result;

            Application.Current.Host.Content.Resized -= OnSizeChanged;
            // With a nonzero AnimationTime, the popup is hidden only when this storyboard
            // completes, in OnAnimationCloseCompleted. IsOpened stays true until then.
            StartAnimationClose();

            //если анимации нет - просто закрываем всплывающее окно
            if (AnimationTime == TimeSpan.Zero)
                _popup.IsOpen = false;
        }

        #endregion

        #region Virtual Members

        /// <summary>
        /// Создает всплывающее окно.
        /// </summary>
        /// <param name="style">Поведение окна.</param>
        /// <returns>bool - удалось ли создать всплывающее окно?</returns>
        protected virtual bool Create(DORVANEXPopupStyle style)
        {
            //такое окно уже создано?
            if (_popup != null)
            {
                _popup.Opened -= OnPopupOpened;
                _popup.Closed -= OnPopupClosed;
                _popup.Opened += OnPopupOpened;
                _popup.Closed += OnPopupClosed;

                if (_canvas != null)
                {
                    _canvas.MouseLeftButtonDown -= OnClickOutside;
                    _canvas.MouseLeftButtonDown += OnClickOutside;
                }

                if (_content != null)
                    PrepareAnimation();

                return true;
            }

            // The style is fixed at creation. It decides whether the dimming canvas exists and
            // which brush it uses.
            Style = style;

            //создаем всплывающее окно
            _popup = new Popup();
            // Both handlers are removed in OnPopupClosed.
            _popup.Opened += OnPopupOpened;
            _popup.Closed += OnPopupClosed;

            Grid grid = new Grid();
            if (Style == DORVANEXPopupStyle.WindowRTL)
                grid.FlowDirection = FlowDirection.RightToLeft;
            _popup.Child = grid;

            //создаем канву
            if (Style != DORVANEXPopupStyle.Modeless ||
               IsCanvasEnabled)
            {
                // The canvas sits first in the grid, behind the content. It fills the page and
                // catches taps outside the content, which close the popup with Cancel.
                _canvas = new Canvas();

                //модальное окно - затемняем фон
                if (Style != DORVANEXPopupStyle.Modeless)
                    _canvas.Background = (Brush)Application.Current.Resources["PhoneSemitransparentBrush"];
                else
                    _canvas.Background = (Brush)Application.Current.Resources["TransparentBrush"];

                _canvas.HorizontalAlignment = HorizontalAlignment.Stretch;
                _canvas.VerticalAlignment = VerticalAlignment.Stretch;
                // A tap on the canvas, including the transparent one of a modeless popup, closes
                // the popup through OnClickOutside.
                _canvas.MouseLeftButtonDown += OnClickOutside;
                
                grid.Children.Add(_canvas);
            }

            //создаем содержимое окна
            _content = CreateContent();

            //добавляем окно
            if (_content != null)
            {
                grid.Children.Add(_content);
                // The start state for the animation is set only after the content exists, because
                // PrepareAnimation sets its Projection.
                PrepareAnimation();
            }

            return true;
        }

        /// <summary>
        /// Определяет, можно ли закрывать окно?
        /// </summary>
        /// <returns>bool - можно ли закрывать окно?</returns>
        protected virtual bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Обрабатывает изменение размера главного окна.
        /// </summary>
        /// <param name="sender">Объект-источник.</param>
        /// <param name="e">Параметры события.</param>
        protected virtual void OnSizeChanged(object sender, EventArgs e)
        {
            AdjustLayout();
        }

        /// <summary>
        /// Обрабатывает открытие окна.
        /// </summary>
        /// <param name="sender">Объект-источник.</param>
        /// <param name="e">Параметры события.</param>
        protected virtual void OnPopupOpened(object sender, EventArgs e)
        {
            // The Opened event fires right after the open animation starts, not when it ends.
            StartAnimationOpen();
            if (Opened != null)
                Opened(this, new EventArgs());
        }

        /// <summary>
        /// Обрабатывает закрытие окна.
        /// </summary>
        /// <param name="sender">Объект-источник.</param>
        /// <param name="e">Параметры события.</param>
        protected virtual void OnPopupClosed(object sender, EventArgs e)
        {
            // Handlers are detached here, after the popup has really closed, whether that happened
            // at once or after the close animation.
            if (_popup != null)
            {
                _popup.Opened -= OnPopupOpened;
                _popup.Closed -= OnPopupClosed;
            }

            if (_canvas != null)
            {
                _canvas.MouseLeftButtonDown -= OnClickOutside;
            }

            if (Closed != null)
                Closed(this, new EventArgs());
        }

        /// <summary>
        /// Обрабатывает окончание анимации открытия.
        /// </summary>
        /// <param name="sender">Объект-источник.</param>
        /// <param name="e">Параметры события.</param>
        protected virtual void OnAnimationOpenCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Обрабатывает окончание анимации закрытия.
        /// </summary>
        /// <param name="sender">Объект-источник.</param>
        /// <param name="e">Параметры события.</param>
        protected virtual void OnAnimationCloseCompleted(object sender, EventArgs e)
        {
            // Hiding the popup raises Popup.Closed, which leads to OnPopupClosed and the Closed
            // event.
            if (_popup == null)
                return;
            _popup.IsOpen = false;
        }

        /// <summary>
        /// Обрабатывает клик по канве.
        /// </summary>
        /// <param name="sender">Объект-источник.</param>
        /// <param name="e">Параметры события.</param>
        protected virtual void OnClickOutside(object sender, MouseButtonEventArgs e)
        {
            Close(MessageBoxResult.Cancel);
        }

        /// <summary>
        /// Подготавливает анимацию открытия и закрытия.
        /// </summary>
        protected virtual void PrepareAnimation()
        {
            // With zero time, no projection is set and the canvas opacity stays at 1, so the popup
            // appears at once.
            if (AnimationTime == TimeSpan.Zero)
                return;

            if (_content != null)
            {
                // At -90 degrees around X the content is edge-on and invisible. Opening turns it
                // to 0 degrees and closing to 90 degrees, so it flips through and out the other
                // side.
                _content.Projection = new PlaneProjection { RotationX = -90 };
            }

            if (_canvas != null)
                _canvas.Opacity = 0;
        }

        /// <summary>
        /// Запускает анимацию открытия.
        /// </summary>
        protected virtual void StartAnimationOpen()
        {
            if (AnimationTime == TimeSpan.Zero)
                return;

            // One storyboard runs the flip and the fade together over the same AnimationTime.
            Storyboard storyboard = new Storyboard();

            if (_content != null)
            {
                DoubleAnimation rx = new DoubleAnimation
                {
                    To = 0,
                    Duration = new Duration(AnimationTime)
                };

                // This targets the PlaneProjection set in PrepareAnimation. Both methods skip work
                // when AnimationTime is zero, so the projection exists whenever this runs.
                Storyboard.SetTarget(rx, _content.Projection);
                Storyboard.SetTargetProperty(rx, new PropertyPath("RotationX"));

                storyboard.Children.Add(rx);
            }

            if (_canvas != null)
            {
                DoubleAnimation op = new DoubleAnimation
                {
                    To = 1,
                    Duration = new Duration(AnimationTime)
                };

                Storyboard.SetTarget(op, _canvas);
                Storyboard.SetTargetProperty(op, new PropertyPath("Opacity"));

                storyboard.Children.Add(op);
            }

            storyboard.Completed += OnAnimationOpenCompleted;

            storyboard.Begin();
        }

        /// <summary>
        /// Запускает анимацию закрытия.
        /// </summary>
        protected virtual void StartAnimationClose()
        {
            if (AnimationTime == TimeSpan.Zero)
                return;

            Storyboard storyboard = new Storyboard();

            if (_content != null)
            {
                DoubleAnimation rx = new DoubleAnimation
                {
                    To = 90,
                    Duration = new Duration(AnimationTime)
                };

                Storyboard.SetTarget(rx, _content.Projection);
                Storyboard.SetTargetProperty(rx, new PropertyPath("RotationX"));

                storyboard.Children.Add(rx);
            }

            if (_canvas != null)
            {
                DoubleAnimation op = new DoubleAnimation
                {
                    To = 0,
                    Duration = new Duration(AnimationTime)
                };

                Storyboard.SetTarget(op, _canvas);
                Storyboard.SetTargetProperty(op, new PropertyPath("Opacity"));

                storyboard.Children.Add(op);
            }

            storyboard.Completed += OnAnimationCloseCompleted;

            storyboard.Begin();
        }

        /// <summary>
        /// Настраивает расположение окна.
        /// </summary>
        protected virtual void AdjustLayout()
        {
            // The method does nothing before the first Create.
            if (_popup == null)
                return;

            double width = Application.Current.Host.Content.ActualWidth;
            double height = Application.Current.Host.Content.ActualHeight;

            double width2 = width;
            double height2 = height;

            // The page inside the frame is measured rather than the whole host. This leaves room
            // for areas the page does not cover.
            UIElement elem = Application.Current.RootVisual;

            if (elem != null)
            {
                PhoneApplicationFrame pelem = elem as PhoneApplicationFrame;
                if (pelem != null)
                {
                    UIElement pcontent = pelem.Content as UIElement;
                    if (pcontent != null)
                        elem = pcontent;
                }
            }

            if (elem != null)
            {
                // If nothing has been rendered yet, RenderSize is 0, so the grid gets zero size
                // until the next Resized.
                width2 = elem.RenderSize.Width;
                height2 = elem.RenderSize.Height;
            }

            if (_popup.Child is FrameworkElement)
            {
                (_popup.Child as FrameworkElement).Width = width2;
                (_popup.Child as FrameworkElement).Height = height2;
            }

            // The popup is pushed down and right by the part of the host the page does not cover.
            // For example, a 480x800 host with a 480x768 page gives a vertical offset of 32.
            _popup.HorizontalOffset = width - width2;
            _popup.VerticalOffset = height - height2;
        }

        #endregion
    }
}
