/*
 * Sets the Enabled and Checked state of menu and toolbar items from enum flag names stored in each
 * item's Tag. The static constructor reflects over five state classes. Each public static method
 * marked with EnableConditionAttribute is registered under a key that ORs its class's category
 * flag with the method's condition flag. An instance is built for a page: ProcessItems walks the
 * item trees, and TestCondition parses each Tag, picks a category and ORs it with every condition
 * the Tag names. ExecuteCondition runs the matching delegate and caches the resulting State in
 * that instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DWLManager.DownloadManager.Configuration;
using DWLManager.DownloadManager.Network.ObjectModel;
using DWLManager.DownloadManager.Presentation;
using DWLManager.FtpManager.Configuration;
using DWLManager.FtpManager.Presentation;
using DWLManager.HostManager.Configuration;
using DWLManager.Logging.Configuration;
using DWLManager.Workspace.ComponentModel;
using DWLManager.Workspace.Forms;
using Page = DWLManager.Workspace.ComponentModel.Page;

namespace DWLManager.Workspace.State
{
    /// <summary>
    /// Исполняет условия при активации управляемых элементов.
    /// </summary>
    public sealed class ConditionProcessor
    {
        /// <summary>
        /// Every value of EnableConditions, read once. TestCondition tries each of them against an
        /// item's parsed Tag.
        /// </summary>
        static int[] conditionValues;

        static ConditionProcessor()
        {
            // The cast to int[] holds only while the enum's underlying type is int.
            conditionValues = (int[])Enum.GetValues(typeof(EnableConditions));

            // The dictionary must exist before FillFunctors runs, because ProcessClass adds to it.
            Functors = new Dictionary<EnableConditions, ConditionCallBack>();
            FillFunctors();
        }

        /// <summary>
        /// Конструктор класса <see cref="ConditionProcessor"/>.
        /// </summary>
        /// <param name="page">Текущая страница рабочей области.</param>
        public ConditionProcessor(IPage page)
        {
            // The cache belongs to the instance, so a condition shared by several items is
            // evaluated once per processor and again by the next processor.
            Cache = new Dictionary<EnableConditions, State>();
            Page = page;
        }

        /// <summary>
        /// Заполняет ассоциативный массив делегатами и условиями их вызова
        /// для последующего проведения процесса тестирования элементов
        /// меню или панели кнопок на предмет их доступности.
        /// Определение группы делегатов достигается через указание имён классам.
        /// </summary>
        private static void FillFunctors()
        {
            // Methods with the same condition in different classes do not clash, because each key
            // carries its class's category bit. A repeated combined key would make Dictionary.Add
            // throw inside the static constructor.
            ProcessClass(typeof(VisibleElementsState), EnableConditions.ElementVisible);
            ProcessClass(typeof(LogState), EnableConditions.LogPanel);
            ProcessClass(typeof(DownloadManagerState), EnableConditions.DownloadManager);
            ProcessClass(typeof(FtpManagerState), EnableConditions.FtpManager);
            ProcessClass(typeof(HostManagerState), EnableConditions.HostManager);
        }

        /// <summary>
        /// Обрабатывает текущий класс, помечая нужные методы делегатами
        /// и заполняя группу делегатов.
        /// </summary>
        /// <param name="type">Системный тип класса.</param>
        /// <param name="category">Категория делегата.</param>
        private static void ProcessClass(Type type, EnableConditions category)
        {
            // Only public static methods are scanned. A marked method must fit the
            // ConditionCallBack signature, or CreateDelegate throws.
            foreach (var mi in type.GetMethods(System.Reflection.BindingFlags.Static |
                                               System.Reflection.BindingFlags.Public))
            {
                var attribute = Attribute.GetCustomAttribute(mi, typeof(EnableConditionAttribute))
                    as EnableConditionAttribute;

                if (attribute != null)
                    Functors.Add(category | attribute.Conditions,
                        (ConditionCallBack)Delegate.CreateDelegate(typeof(ConditionCallBack), mi));
            }
        }

        /// <summary>
        /// Обработать указанный список с элементами меню.
        /// </summary>
        /// <param name="list">Список со всеми элементами.</param>
        public void ProcessItems(ToolStripItemCollection list)
        {
            foreach (ToolStripItem item in list)
            {
                // Menu items with children act only as containers: their descendants are tested,
                // but the parent item is not.
                if ((item is ToolStripMenuItem) &&
                    (item as ToolStripMenuItem).DropDownItems.Count > 0)
                {
                    ProcessItems((item as ToolStripMenuItem).DropDownItems);
                    continue;
                }

                // Items whose Tag is null, not a string, or an empty string are skipped.
                if (item.Tag != null && !String.IsNullOrEmpty(item.Tag as string))
                    TestCondition(item);
            }
        }

        /// <summary>
        /// Протестировать используемое условие для текущего элемента и определить
        /// атрибуты Enable/Checked.
        /// </summary>
        /// <param name="item">Элемент.</param>
        private void TestCondition(ToolStripItem item)
        {
            // Enum.Parse accepts a comma-separated list of names, so one Tag can name a category
            // and several conditions. A name that is not in the enum throws.
            EnableConditions conditions = (EnableConditions)Enum.Parse(typeof(EnableConditions),
                item.Tag as string);

            EnableConditions mask = EnableConditions.None;

            // The first category found, in this fixed order, wins. A Tag naming two categories is
            // evaluated under the earlier one only. With no category, mask stays None and the bare
            // condition value is the lookup key.
            if ((conditions & EnableConditions.ElementVisible) == EnableConditions.ElementVisible)
                mask = EnableConditions.ElementVisible;
            else if ((conditions & EnableConditions.LogPanel) == EnableConditions.LogPanel)
                mask = EnableConditions.LogPanel;
            else if ((conditions & EnableConditions.DownloadManager) == EnableConditions.DownloadManager)
                mask = EnableConditions.DownloadManager;
            else if ((conditions & EnableConditions.FtpManager) == EnableConditions.FtpManager)
                mask = EnableConditions.FtpManager;
            else if ((conditions & EnableConditions.HostManager) == EnableConditions.HostManager)
                mask = EnableConditions.HostManager;

            bool? isEnabled, isChecked;
            isEnabled = isChecked = null;

            // Выполнение функционалов
            foreach (int value in conditionValues)
            {
                // None is zero, so it would match every Tag.
                if (value == (int)EnableConditions.None)
                    continue;

                if ((value & (int)conditions) == value)
                {
                    // Объединяем тип страницы с собственно условием
                    // для быстрого извлечения из перечня функционалов
                    State state = ExecuteCondition((EnableConditions)((int)mask | value));

                    // Default means the callback gives no answer, and results from earlier
                    // conditions stay in place.
                    if (state != State.Default)
                    {
                        bool? checkState;

                        // If a state carries both bits, Checked takes precedence over Unchecked,
                        // and in the next block Enabled over Disabled.
                        if ((state & State.Checked) == State.Checked)
                            checkState = true;
                        else if ((state & State.Unchecked) == State.Unchecked)
                            checkState = false;
                        else
                            checkState = null;

                        bool? enableState;

                        if ((state & State.Enabled) == State.Enabled)
                            enableState = true;
                        else if ((state & State.Disabled) == State.Disabled)
                            enableState = false;
                        else
                            enableState = null;

                        // Later answers overwrite earlier ones in the order Enum.GetValues
                        // returns. For example, one condition returning Enabled followed by one
                        // returning Disabled leaves the item disabled.
                        if (checkState.HasValue)
                            isChecked = checkState.Value;

                        if (enableState.HasValue)
                            isEnabled = enableState.Value;
                    }
                }
            }

            // When no condition gave an answer, the item keeps its current state.
            if (isChecked.HasValue)
                (item as ToolStripMenuItem).SetChecked(isChecked.Value);

            if (isEnabled.HasValue)
                item.SetEnable(isEnabled.Value);
        }

        /// <summary>
        /// Выполнить указанное условие.
        /// </summary>
        /// <param name="condition">Состояние.</param>
        /// <returns>Состояние элемента.</returns>
        private State ExecuteCondition(EnableConditions condition)
        {
            State state = State.Default;

            // On a cache miss the lookup moves to Functors. A key with no functor returns Default
            // without being cached, so it is looked up again on the next call.
            if (Cache.TryGetValue(condition, out state) == false)
            {
                ConditionCallBack conditionCB = null;

                if (Functors.TryGetValue(condition, out conditionCB) == false)
                    return State.Default;

                // The callback gets the page passed to the constructor; most state classes cast it
                // to their own page type.
                state = conditionCB(Page);
                Cache.Add(condition, state);
            }

            return state;
        }

        /// <summary>
        /// Получить ассоциативный массив функционалов.
        /// </summary>
        public static Dictionary<EnableConditions, ConditionCallBack> Functors { get; private set; }

        /// <summary>
        /// Получить используемый кэш.
        /// </summary>
        public Dictionary<EnableConditions, State> Cache { get; private set; }

        /// <summary>
        /// Получает текущую страницу рабочей области.
        /// </summary>
        public IPage Page { get; private set; }
    }
}
