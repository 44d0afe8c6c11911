/*
 * A text box that holds a decimal value and keeps it in step with its text. While focused, the
 * text is the plain rounded number, or empty for zero; when focus leaves, it becomes a
 * culture-formatted display string that updateFormato builds from Formato and DecimalDigits.
 * OnKeyDown and OnKeyPress filter keystrokes and pastes by building the text that would result and
 * checking its separator count and part lengths. User edits are parsed back into valor, while the
 * control's own rewrites set supressOnTextChange so they are not parsed; ValorChanged fires
 * whenever valor actually changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

namespace NorviTro
{
    /// <summary>
    /// The designer wires ValorChanged when the control is double-clicked, and simple data binding
    /// uses Valor.
    /// </summary>
    [DefaultEvent("ValorChanged"), DefaultBindingProperty("Valor")]
    public class DecimalTextBox : TextBox
    {
        private decimal valor;
        private bool aceitaNegativos;
        private string formatoMostrar;
        private int numDecimais;
        private int decimalDigits;
        private FormatoDecimalTextBox formato;

        #region Propriedades
        public DecimalTextBox()
        {
            valor = 0;
            base.TextAlign = HorizontalAlignment.Right;
            // An empty menu replaces the text box's default right-click edit menu, so no paste can
            // come from it.
            ContextMenu = new ContextMenu();
            aceitaNegativos = true;
            formato = FormatoDecimalTextBox.Currency;
            // -1 means the decimal count comes from the current culture for the chosen Formato.
            decimalDigits = -1;
            this.updateFormato();
        }

        [DefaultValue(typeof(decimal), "0")]
        public decimal Valor
        {
            // The current text is parsed first, so a read reflects unvalidated typing and can
            // itself raise ValorChanged.
            get
            {
                this.actualizarValorComOQueEstaNaTextBox();
                return valor;
            }
            set
            {
                // The value is stored as given, without rounding; only the text is rewritten, in
                // the form that matches the focus state.
                decimal valorAntigo = valor;
                valor = value;
                if (this.Focused)
                    updateTextBoxParaEditar();
                else
                    updateTextBoxParaMostrar();

                if (valorAntigo != valor)
                    this.OnValorChanged(new EventArgs());
            }
        }

        [DefaultValue(typeof(bool), "True")]
        public bool AceitaNegativos
        {
            get { return aceitaNegativos; }
            set { aceitaNegativos = value; }
        }

        [DefaultValue(typeof(HorizontalAlignment), "Right")]
        public new HorizontalAlignment TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }

        /// <summary>
        /// Assignments through this property are discarded, so valor cannot be bypassed by writing
        /// text; subclasses use SetText instead.
        /// </summary>
        [ReadOnly(true)]
        public new String Text
        {
            get { return base.Text; }
            set { }
        }
        protected void SetText(String value)
        {
            base.Text = value;
        }

        public String FormatoMostrar
        {
            get { return formatoMostrar; }
        }

        [DefaultValue(typeof(int), "-1")]
        public int DecimalDigits
        {
            get { return decimalDigits; }
            set
            {
                decimalDigits = value;
                updateFormato();
            }
        }

        [DefaultValue(typeof(FormatoDecimalTextBox), "Currency")]
        public FormatoDecimalTextBox Formato
        {
            get { return formato; }
            set
            {
                formato = value;
                updateFormato();
            }
        }

        /// <summary>
        /// numDecimais drives rounding and the keystroke limits, and formatoMostrar drives the
        /// display text, so both must be recomputed together.
        /// </summary>
        private void updateFormato()
        {
            switch (formato)
            {
                case FormatoDecimalTextBox.Currency:
                    numDecimais = NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits;
                    formatoMostrar = "C";
                    break;

                case FormatoDecimalTextBox.Number:
                    numDecimais = NumberFormatInfo.CurrentInfo.NumberDecimalDigits;
                    formatoMostrar = "N";
                    break;

                case FormatoDecimalTextBox.Percent:
                    numDecimais = NumberFormatInfo.CurrentInfo.PercentDecimalDigits;
                    String numDec = "";
                    numDec = numDec.PadLeft(numDecimais, '0');
                    // The quoted percent sign is a literal, so the value is not multiplied by 100:
                    // with two digits the format is "#,##0.00'%'" and 12.5 shows as 12.50% in a
                    // culture that uses '.' as its decimal separator.
                    formatoMostrar = "#,##0."+numDec+"'%'";
                    break;

                case FormatoDecimalTextBox.Nenhum:
                    // Rounding keeps up to 27 places, and the empty format means a zero value
                    // shows as empty text.
                    numDecimais = 27;
                    formatoMostrar = "";
                    break;
            }
            // An explicit DecimalDigits replaces the culture count; for Nenhum only the rounding
            // changes.
            if (decimalDigits != -1)
            {
                numDecimais = decimalDigits;

                switch (formato)
                {
                    case FormatoDecimalTextBox.Currency:
                    case FormatoDecimalTextBox.Number:
                        // The digit count becomes the precision specifier, so Currency with 3
                        // gives "C3".
                        formatoMostrar += decimalDigits.ToString();
                        break;
                    case FormatoDecimalTextBox.Percent:
                        if (numDecimais>0)
                        {
                            String numDec="";
                            numDec = numDec.PadLeft(numDecimais, '0');
                            // This override format has no group separator, unlike the
                            // culture-default percent format.
                            formatoMostrar = "#0."+numDec+"'%'";
                        }
                        else
                        {
                            formatoMostrar = "#0'%'";
                        }
                        break;
                }
            }
            // The text is redrawn at once so a format change shows without waiting for a focus
            // change.
            if (this.Focused)
                updateTextBoxParaEditar();
            else
                updateTextBoxParaMostrar();
        }
        #endregion

        #region Eventos
        public event EventHandler ValorChanged;

        protected virtual void OnValorChanged(EventArgs e)
        {
            if (ValorChanged != null)
                ValorChanged(this, e);
        }

        public event EventHandler MostrarCalculadora;
        protected virtual void OnMostrarCalculadora(EventArgs e)
        {
            if (MostrarCalculadora != null)
                MostrarCalculadora(this, e);
        }
        #endregion

        #region Eventos do Windows
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.updateTextBoxParaEditar();
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            if (!this.actualizarValorComOQueEstaNaTextBox())
            {
                e.Cancel = true;
                return; //Não há valor válido. Não pode sair do control.
            }

            this.updateTextBoxParaMostrar();
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            updateTextBoxParaMostrar();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!supressOnTextChange)
                this.actualizarValorComOQueEstaNaTextBox();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The clipboard is parsed as a whole; setting SuppressKeyPress as well stops a
            // rejected paste from reaching OnKeyPress.
            if (e.Control && e.KeyCode == Keys.V) //Paste detected
            {
                decimal temp;
                if (!decimal.TryParse(Clipboard.GetText(), NumberStyles.Currency, NumberFormatInfo.CurrentInfo, out temp) || (Clipboard.GetText().Contains("-") && !aceitaNegativos))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    return;
                }
            }
            else if (e.KeyCode == Keys.Delete) //Delete detectado
            {
                // Delete raises no key press, so it is simulated with '\n', which passes the
                // character filter and takes the delete branch of the text simulation; a rejected
                // result blocks the key.
                KeyPressEventArgs kpe = new KeyPressEventArgs('\n'); //Retorn é sempre valido no testes para validar se o Delete pode apagar
                this.OnKeyPress(kpe);
                e.Handled = kpe.Handled;
                return;
            }
            else if (e.KeyCode == Keys.Down && e.Alt)
                this.OnMostrarCalculadora(new EventArgs());
            // Delete and rejected pastes return before this line, so the KeyDown event is not
            // raised for them.
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            //Alterar os pontos ou as virgulas para o separador de decimais correcto
            bool decimalKey = false;
            // Both '.' and ',' are mapped to the first character of the culture's separator, so
            // either key types the right one.
            if (e.KeyChar == ',' || e.KeyChar == '.')
            {
                e.KeyChar = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0];
                decimalKey = true;
            }
            else if (e.KeyChar == NumberFormatInfo.CurrentInfo.NumberDecimalSeparator[0])
                decimalKey = true;

            //Verificar se é um caracter aceitável
            if (!Char.IsDigit(e.KeyChar) && !decimalKey && !Char.IsControl(e.KeyChar))
            {
                //Apenas permitir o menos é estiver ativado
                if (e.KeyChar != '-' || !aceitaNegativos)
                {
                    e.Handled = true;
                    return;
                }
            }

            //Negativo pode estar no indice 0 e onde há seleção a começar em 0, outros nãos
            if (e.KeyChar == '-' && this.SelectionStart > 0)
            {
                e.Handled = true;
                return;
            }

            //Bloquear a decimal virgula se não houver casas decimais aceitáveis
            if (decimalKey && numDecimais == 0)
            {
                e.Handled = true;
                return;
            }

            //Texto que ria ficar depois da primeira validação
            String novoTexto = this.Text;
            // The text that would result is built in the order the box would apply it: a selection
            // is removed first, otherwise Backspace removes the character before the caret or the
            // simulated Delete removes the one after it.
            if (this.SelectionLength > 0)
                novoTexto = novoTexto.Remove(this.SelectionStart, this.SelectionLength);
            else if (e.KeyChar == 8 && this.SelectionStart > 0)//Catar o Backspace
                novoTexto = novoTexto.Remove(this.SelectionStart - 1, 1);
            else if (e.KeyChar == '\n' && this.SelectionStart < novoTexto.Length)//Catar o Delete. \n é o enter no ASCII
                novoTexto = novoTexto.Remove(this.SelectionStart, 1);
            // Character 22 is the control character for Ctrl+V, so a paste is checked by inserting
            // the clipboard text.
            if (!Char.IsControl(e.KeyChar))
                novoTexto = novoTexto.Insert(this.SelectionStart, e.KeyChar.ToString());
            else if (e.KeyChar == 22)//Paste detectado
                novoTexto = novoTexto.Insert(this.SelectionStart, Clipboard.GetText());



            //Decidir se o texto que vai ficar tem uma configuração válida
            int indexSeparadorDecimal = novoTexto.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            // The first and last positions differ only when two or more separators are present.
            if (indexSeparadorDecimal != novoTexto.LastIndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator))
            {
                e.Handled = true; //Mais que um separador decimal
                return;
            }
            if (indexSeparadorDecimal == -1) //Se não houver separador decimal então o tamanho do int é o tamanho do texto todo
            {
                indexSeparadorDecimal = novoTexto.Length; //Necessário para a próxima linha aceder a este valor
            }
            int comprimentoParteInt = indexSeparadorDecimal;

            // Room is reserved for the separator and the decimals: with MaxLength 10 and 2
            // decimals, 3 characters are reserved and the integer part may be 7 long.
            int espacoParaSeparadorDecimais = numDecimais > 0 ? numDecimais + 1 : 0;
            int comprimentoPermitidoParteInt = this.MaxLength - espacoParaSeparadorDecimais;
            int comprimentoParteDecimal = novoTexto.Length - (indexSeparadorDecimal + 1);

            // Without a separator the decimal length works out as -1, so this check always passes.
            if (comprimentoParteDecimal > numDecimais)
            {
                e.Handled = true; //Tamanho máximo da parte das decimais
                return;
            }

            // The integer part is everything before the separator, including any leading minus
            // sign.
            if (comprimentoParteInt > comprimentoPermitidoParteInt)
            {
                e.Handled = true; //Tamanho máximo da parte inteira
                return;
            }

            base.OnKeyPress(e);
        }
        #endregion

        #region Métodos para gestão do texto da textbox

        /// <summary>
        /// Set around the control's own writes to base.Text, so only user edits are parsed back
        /// into valor; a display string such as a percent with a literal suffix need not parse.
        /// </summary>
        bool supressOnTextChange;

        /// <summary>
        /// Feita para ser chamada depois do foco ser posto no control
        /// </summary>
        private void updateTextBoxParaEditar()
        {
            String novoTexto = "";
            // ToString without a format uses the current culture and no group separators, so this
            // text parses back cleanly.
            if (valor != 0)
                novoTexto = decimal.Round(valor, numDecimais).ToString();
            if (base.Text != novoTexto)
            {
                supressOnTextChange = true;
                base.Text = novoTexto;
                supressOnTextChange = false;
            }
        }

        private void updateTextBoxParaMostrar()
        {
            String novoTexto = "";
            // A zero value gives empty text only in the Nenhum format; the other formats show a
            // formatted zero.
            if (valor != 0 || formatoMostrar != "")
                novoTexto = valor.ToString(formatoMostrar);
            if (base.Text != novoTexto)
            {
                supressOnTextChange = true;
                base.Text = novoTexto;
                supressOnTextChange = false;
            }
        }

        private bool actualizarValorComOQueEstaNaTextBox()
        {

            decimal valorAntigo = valor;
            bool todoOk = true;
            if (Text == "")
                valor = 0;
            else
            {
                decimal temp;
                // NumberStyles.Currency accepts currency symbols, group separators and signs, so
                // display text such as "1,234.50" typed back in also parses. If parsing fails,
                // valor is left unchanged.
                todoOk = decimal.TryParse(Text, NumberStyles.Currency, NumberFormatInfo.CurrentInfo, out temp);
                if (todoOk)
                    valor = decimal.Round(temp, numDecimais);
            }
            // Because the value is compared before the event, re-parsing unchanged text raises no
            // event.
            if (valorAntigo != valor)
                this.OnValorChanged(new EventArgs());
            return todoOk;
        }
        #endregion
    }
}
