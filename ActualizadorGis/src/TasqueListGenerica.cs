/*
 * Runs a sequence of child tasques as one composite task, forwarding each child's before and after
 * action events to its own subscribers and folding the child results into one TasqueResultEnum.
 * Children are added with their error and enable flags set and this list as their parent. Reset
 * and report calls recurse into the children in list order. The class also acts as a read-only
 * binding source whose columns come from ITasque's browsable properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using NorviTro;

namespace ActualizadorGis
{
    public class TasqueListGenerica : TasqueBase
        ,ITypedList //para esta classe ser um datasource
        , IBindingList
    {
        //Implementação de ITypedList, para poder ser um datasource
        private PropertyDescriptorCollection properties;

        /// <summary>
        /// Holds the children in execution order. It also backs the IList, ICollection and
        /// enumeration members, so this order is the order in which rows appear when the list is
        /// bound.
        /// </summary>
        protected List<ITasque> listaTasques;

        public TasqueListGenerica(string descr)
            :base(descr)
        {
            listaTasques = new List<ITasque>();
            //Implementação de ITypedList, para poder ser um datasource
            properties =
                TypeDescriptor.GetProperties(typeof(ITasque),
                 new Attribute[] { new BrowsableAttribute(true) });
        }

        /// <summary>
        /// Defaults to a child whose failure is not ignored and which is enabled.
        /// </summary>
        public virtual void AddTasque(ITasque tk)
        {
            AddTasque(tk, false, true);
        }

        public virtual void AddTasque(ITasque tk, bool ignorarSeDerErro)
        {
            AddTasque(tk, ignorarSeDerErro, true);
        }

        /// <summary>
        /// Every overload ends here. The child receives the flags and gets this list as
        /// ParentTasque before it is appended. Duplicates are not checked, so adding the same
        /// tasque twice runs it twice. ListChanged is not raised.
        /// </summary>
        public virtual void AddTasque(ITasque tk, bool ignorarSeDerErro, bool executarTarefa)
        {
            tk.IgnorarSeDerErro = ignorarSeDerErro;
            tk.ExecutarTarefa = executarTarefa;
            tk.ParentTasque = this;
            listaTasques.Add(tk);
        }

        protected override void DefinirParametrosAntesDeExecutar(ITasqueExecutionInfo executionInfo, TasqueExecutionModeEnum executionMode)
        {
        }

        /// <summary>
        /// Runs the children one after another with the shared executionInfo. A failure that is
        /// neither ignored nor in Verificar mode returns Falhou at once, and the remaining children
        /// are not run. Otherwise ConcluiuComErros ranks first, ignored failures come next (also
        /// reported as ConcluiuComErros), and Sucesso comes last. NaoExecutado results count for
        /// nothing, and log is always empty.
        /// </summary>
        protected override TasqueResultEnum ExecutarTasque(ITasqueExecutionInfo executionInfo,
            TasqueExecutionModeEnum executionMode, out string log)
        {
            bool executouSucesso = false;
            bool executouSucessoComErros = false;
            bool executouFalhou = false;

            log = "";
            foreach (ITasque tk in this.listaTasques)
            {
                // The handlers are attached only for this child's run and detached right after it,
                // so events the child raises later are not forwarded through this list.
                TasqueEventHandler be = ExecutionInfo_BeforeActionExecute;
                TasqueEventHandler ae = ExecutionInfo_AfterActionExecute;
                tk.BeforeActionExecute += be;
                tk.AfterActionExecute += ae;
                TasqueResultEnum r = tk.Executar(executionInfo, executionMode);
                tk.BeforeActionExecute -= be;
                tk.AfterActionExecute -= ae;

                switch (r)
                {
                    case TasqueResultEnum.Falhou:
                        // This break leaves only the switch, so the loop goes on with the next
                        // child.
                        if (tk.IgnorarSeDerErro || executionMode == TasqueExecutionModeEnum.Verificar)
                        //Se for verificação ignorar sempre erros
                        {
                            executouFalhou = true;
                            break;
                        }
                        return TasqueResultEnum.Falhou;

                    case TasqueResultEnum.Sucesso:
                        executouSucesso = true;
                        break;

                    case TasqueResultEnum.ConcluiuComErros:
                        executouSucessoComErros = true;
                        break;

                    default:
                        break;
                }
            }
            // Example: results Sucesso, Falhou (ignored), Sucesso give ConcluiuComErros. An empty
            // list, or one where every child returns NaoExecutado, gives NaoExecutado.
            if (executouSucessoComErros) return TasqueResultEnum.ConcluiuComErros;
            if (executouFalhou) return TasqueResultEnum.ConcluiuComErros;
            if (executouSucesso) return TasqueResultEnum.Sucesso;
            return TasqueResultEnum.NaoExecutado;
        }

        protected void ExecutionInfo_BeforeActionExecute(object sender, TasqueEventArgs e)
        {
            // Passes the child's event args to OnBeforeActionExecute, so subscribers of this list
            // receive the same args. The child sender is dropped.
            OnBeforeActionExecute(e);
        }

        protected void ExecutionInfo_AfterActionExecute(object sender, TasqueEventArgs e)
        {
            OnAfterActionExecute(e);
        }

        public override void ResetResultado()
        {
            foreach (ITasque tk in listaTasques)
                tk.ResetResultado();

            base.ResetResultado();
        }


        public override HReportElement HResultado()
        {
            // The report is a wrapper holding this list's own base report, followed by a div with
            // each child's report in list order. The div is omitted when the list is empty.
            HReportElement tasqueElement = new HReportElement();
            tasqueElement.AddChild(base.HResultado());

            if (listaTasques.Count > 0)
            {
                HReportElement children = tasqueElement.AddChild(HReportBlockTypes.div);
                foreach (ITasque k in listaTasques)
                {
                    children.AddChild(k.HResultado());
                }
            }
            return tasqueElement;
        }

        #region IList Members // Para implementar IBindingList temos que implementar IList


        /// <summary>
        /// IsReadOnly and IsFixedSize report true, so binding consumers should not call the
        /// mutating members. Any that do get NotSupportedException.
        /// </summary>
        public int Add(object value)
        {
            //Not needed. Internal usage.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Still clears despite IsReadOnly, and it is the only member that drops children. The
        /// removed children keep this list as ParentTasque.
        /// </summary>
        public virtual void Clear()
        {
            listaTasques.Clear();
        }

        public bool Contains(object value)
        {
            // The cast throws InvalidCastException for a value that is not an ITasque, while null
            // passes the cast. IndexOf behaves the same way.
            return listaTasques.Contains((ITasque)value);
        }

        public int IndexOf(object value)
        {
            return listaTasques.IndexOf((ITasque)value);
        }

        public void Insert(int index, object value)
        {
            //Not needed. Internal usage.
            throw new NotSupportedException();
        }

        public bool IsFixedSize
        {
            get { return true; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Remove(object value)
        {
            //Not needed. Internal usage.
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            //Not needed. Internal usage.
            throw new NotSupportedException();
        }

        public object this[int index]
        {
            get
            {
                return listaTasques[index];
            }
            set
            {
                // Not needed. Internal usage.
                throw new NotSupportedException();
            }
        }
        #endregion

        #region ICollection Members
        public void CopyTo(Array array, int index)
        {
            int j = index;
            // Copies Count items starting at array slot index. The array must have room for all of
            // them, otherwise SetValue throws.
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(this.listaTasques[i], j);
                j++;
            }
        }

        public int Count
        {
            get { return listaTasques.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // A lock on SyncRoot locks the inner list, but nothing in this class takes that lock.
            get { return this.listaTasques; }
        }
        #endregion

        #region IEnumerable Members
        public IEnumerator GetEnumerator()
        {
            return listaTasques.GetEnumerator();
        }
        #endregion

        #region ITypedList Members
        /// <summary>
        /// Always returns the same collection, built in the constructor from ITasque's browsable
        /// properties. Bound columns therefore show only interface members, whatever the child's
        /// concrete type, and listAccessors is ignored.
        /// </summary>
        public System.ComponentModel.PropertyDescriptorCollection GetItemProperties(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            return properties;
        }

        public string GetListName(System.ComponentModel.PropertyDescriptor[] listAccessors)
        {
            return typeof(ITasque).Name;
        }
        #endregion

        #region "IBindingList implementation"

        //meu evento
        private ListChangedEventHandler onListChanged;
        /// <summary>
        /// Raises ListChanged with this list as sender. Nothing in this class calls it.
        /// </summary>
        protected virtual void OnListChanged(ListChangedEventArgs ev)
        {
            if (onListChanged != null)
                onListChanged(this, ev);
        }
        public event ListChangedEventHandler ListChanged
        {
            add { onListChanged += value; }
            remove { onListChanged -= value; }
        }

        /// <summary>
        /// Sorting, searching and indexing are unsupported. SupportsSorting and SupportsSearching
        /// return false, and these members throw a plain Exception if they are called anyway.
        /// </summary>
        public void AddIndex(PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public object AddNew()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool AllowEdit
        {
            // Existing rows may be edited through their settable properties, such as
            // ExecutarTarefa and IgnorarSeDerErro. Adding and removing rows are refused.
            get { return true; }
        }

        public bool AllowNew
        {
            get { return false; }
        }

        public bool AllowRemove
        {
            get { return false; }
        }

        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Find(PropertyDescriptor property, object key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsSorted
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public void RemoveIndex(PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RemoveSort()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public ListSortDirection SortDirection
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public PropertyDescriptor SortProperty
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public bool SupportsChangeNotification
        {
            // Binding consumers read this flag to decide whether to subscribe to ListChanged.
            get { return true; }
        }

        public bool SupportsSearching
        {
            get { return false; }
        }

        public bool SupportsSorting
        {
            get { return false; }
        }

        #endregion
    }
}
