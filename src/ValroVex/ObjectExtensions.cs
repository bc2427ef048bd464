using System;

namespace ValroVex
{
    static class ObjectExtensions
    {
        /// <summary>Vero se il riferimento è impostato.</summary>
        public static bool IsNotNull(this object value) => value != null;

        #region ConvertByType

        /// <summary>
        /// Converte un valore in un tipo desiderato utilizzando eventuali informazioni di formattazione.
        /// </summary>
        /// <param name="value">Valore da convertire.</param>
        /// <param name="type">Tipo informazione richiesta.</param>
        /// <param name="provider">Informazioni di formattazione (o null se non indicato).</param>
        /// <returns>
        /// Il valore convertito. Se il valore di input è null viene restituito il valore null.
        /// </returns>
        /// <exception cref="System.FormatException">value non ha un formato adatto per la conversione verso type.</exception>
        /// <exception cref="System.InvalidCastException">La conversione non può essere effettuata. Non tutti i tipi sono supportati.</exception>
        /// <remarks>
        /// Il metodo è multiProvider.
        /// I tipi supportati per la conversione sono quelli supportati da <see cref="System.Convert.ChangeType"/>, con la differenza
        /// che provider può essere null quando si converte verso stringa.
        /// In aggiunta a ciò sono supportate anche le conversioni verso i tipi PathItem, Enum, Type, Guid e Any.
        /// </remarks>
        public static object ConvertByType(this object value, Type type, IFormatProvider provider = null)
        {
            object original = value;
            try
            {
                if ((value == null) || (type == null)) return null;

                var firstType = value.GetType();
                if ((type == firstType) || (type == typeof(object)) || type.IsAssignableFrom(firstType))
                    return value;

                if (firstType == typeof(Any))
                {
                    var anyValue = (Any)value;
                    value = anyValue.Value;
                    if (value == null) return value;
                    firstType = value.GetType();
                    if ((type == firstType) || (type == typeof(object)) || type.IsAssignableFrom(firstType))
                        return value;
                    if (provider == null) provider = anyValue.FormatProvider;
                }

                Func<string> str = () => Convert.ToString(value, provider);

                if (type == typeof(string))
                    return str();

                if (type == typeof(Any))
                    return new Any(value, provider);

                if (type.IsEnum) return Enum.Parse(type, str(), true);
                if (type == typeof(Type)) return Type.GetType(str());
                if (type == typeof(Guid)) return new Guid(str());
                if (type == typeof(OS.PathItem)) return new OS.PathItem(str());

                // Microsoft non permette la conversione automatica verso bool dalle stringhe solo
                // True/False e dai numeri solo 0/1. Verso numeri funziona correntemente.
                // Utilizzo quindi questo trucco per convertire verso numeri e poi da numeri verso
                // boolean.
                if (type == typeof(bool)) //-V3010
                    try { value = Convert.ToDouble(value, provider); }
                    catch { }

                // converte in modo "normale"
                // conversioni non valide comportano InvalidCastException
                return Convert.ChangeType(value, type, provider);
            }
            catch (Exception e)
            {
                e.AddDataValues(new Any(original, provider));
                throw;
            }
        }

        /// <summary>
        /// Converte un valore in un tipo desiderato utilizzando eventuali informazioni di formattazione.
        /// </summary>
        /// <param name="value">Valore da convertire.</param>
        /// <param name="type">Tipo informazione richiesta.</param>
        /// <param name="provider">Informazioni di formattazione (o null se non indicato).</param>
        /// <returns>
        /// Il valore convertito. Se il valore di input è null, oppure la conversione non è possibile viene restituito il valore null.
        /// </returns>
        /// <remarks>
        /// Il metodo è multiProvider.
        /// I tipi supportati per la conversione sono quelli supportati da <see cref="System.Convert.ChangeType"/>, con la differenza
        /// che provider può essere null quando si converte verso stringa.
        /// In aggiunta a ciò sono supportate anche le conversioni verso i tipi PathItem, Enum, Type, Guid e Any.
        /// </remarks>
        public static object TryConvertByType(this object value, Type type, IFormatProvider provider = null)
        {
            try { return value.ConvertByType(type, provider); }
            catch { return null; }
        }
        #endregion
        #region To

        /// <summary>
        /// Converte un valore in un tipo desiderato specificando eventuali informazioni di formattazione e valore di default.
        /// </summary>
        /// <typeparam name="T">Tipo informazione richiesta.</typeparam>
        /// <param name="value">Valore da convertire.</param>
        /// <param name="defValue">Valore predefinito in caso di conversione fallita o di dato non valido.</param>
        /// <returns>Valore convertito</returns>
        /// <remarks>
        /// Il metodo è multiProvider.
        /// </remarks>
        /// <seealso cref="ConvertByType"/>
        public static string To(this object value) => value.To<string>(null);

        public static T To<T>(this object value, T defValue = default(T))
        {
            return (T)(value.TryConvertByType(typeof(T)) ?? defValue);
        }

        /// <summary>
        /// Converte un valore in un Any specificando eventuali informazioni di formattazione.
        /// </summary>
        /// <param name="value">Valore da convertire.</param>
        /// <param name="provider">Informazioni di formattazione da utilizzare.</param>
        /// <returns>Valore convertito.</returns>
        /// <remarks>
        /// Il metodo è multiProvider.
        /// </remarks>
        public static Any ToAny(this object value, IFormatProvider provider = null)
        {
            return ((provider == null) && (value is Any)) ? (Any)value : new Any(value, provider);
        }
        #endregion

        /// <summary>
        /// Esegue il Dispose dell'oggetto se questo lo supporta, ignorando eventuali errori.
        /// </summary>
        /// <param name="obj">Oggetto da rilasciare.</param>
        public static void DisposeIfValid(this object obj)
        {
            IDisposable disposable = obj as IDisposable;
            if (disposable == null) return;
            try { disposable.Dispose(); }
            catch (Exception e) { Fault.CatchAndDebug(e); }
        }
    } // class ObjectExtensions
}
