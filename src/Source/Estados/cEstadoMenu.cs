namespace ProjectIsagoras.Source.Estados
{
    /// <summary>
    /// Clase que gestiona los estados del menú
    /// </summary>
    class cEstadoMenu
    {
        /// <summary>
        /// Estado actual
        /// </summary>
        public MenuState estado_actual;
        /// <summary>
        /// Estado Anterior
        /// </summary>
        MenuState estado_anterior;
        /// <summary>
        /// Estado de pausa
        /// </summary>
        public bool pausa;

        /// <summary>
        /// Constructor para la clase que gestiona los estados del menú
        /// </summary>
        public cEstadoMenu()
        {
            estado_actual = MenuState.START_TO_PLAY;
            estado_anterior = estado_actual;
            pausa = false;
        }
        /// <summary>
        /// Método que vuelve al estado anterior
        /// </summary>
        public void setEstadoAnterior()
        {
            // Going back swaps in the previous state, and setEstado then stores the current one as
            // previous, so calling this twice returns to where it started.
            this.setEstado(estado_anterior);
        }
        /// <summary>
        /// Método que cambia de estado
        /// </summary>
        /// <param name="estado">Estado al que se cambia</param>
        public void setEstado(MenuState estado)
        {
            // The previous state is overwritten on every change, so only one step of history is
            // kept.
            estado_anterior = estado_actual;
            estado_actual = estado;
            switch (estado)
            {
                // Si es un estado del que se va a volver muchas veces, se resetea el menu
                case MenuState.SELECCION_CONTROL:
                // These two menus are reset on every entry, including when returned to through
                // setEstadoAnterior.
                case MenuState.SELECCION_DIFICULTAD:
                    cGameParams.menu.reset(estado);
                    break;
                default:
                    break;
            }
        }
    }
}
